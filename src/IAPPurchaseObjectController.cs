/*
 * Fills one store entry from a billing item: a name built from the number in its title, the
 * description, the price and buy button state, a size-based gold image, and a Hot or Sale tag.
 * Tapping buy passes the item's Id to IAPStoreManager to start the purchase.
 */
using UnityEngine;
using System;

public class IAPPurchaseObjectController : MonoBehaviour 
{
	private PurchasableItem _purchasebleItem;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel costLabel;
	public UISprite buyButton;
	public UISprite mainImage;
	public GameObject specialObjects;
	public UILabel specialLabel;
	public GameObject upsellObjects;

	public string purchaseableImageName = "ButtonOrangeUp";
	public string unpurchaseableImageName = "ButtonSteelUp";

	void Start () 
	{
	}

	void Update () 
	{	
	}

	public void SetData(PurchasableItem item)
	{
		_purchasebleItem = item;

		if(nameLabel != null)
		{
			// The amount is the first number in the localized title, e.g. a title starting "200
			// Gold" gives 200.
			int amount = IAPStoreManager.Instance.GetValueFromTitle(item.localizedTitle);
			// First-time items show the full amount in the upsell label and half in the name
			// label, e.g. 200 and 100; the name is set only if the upsell label exists.
			if (item.LocalId.Contains("first") && upsellObjects != null)
			{
				upsellObjects.SetActive(true);
				UILabel upsellLabel = upsellObjects.GetComponentInChildren<UILabel>();
				if (upsellLabel != null)
				{
					upsellLabel.text = string.Format(LocalizationManager.Instance.GetLocalizedText("IAP_Store_Product_Name", "Gold Bars"), amount);
					nameLabel.text =  string.Format(LocalizationManager.Instance.GetLocalizedText("IAP_Store_Product_Name", "Gold Bars"),(amount / 2));
				}
			}
			else
			{
				if (upsellObjects != null)
				{
					upsellObjects.SetActive(false);
				}
				nameLabel.text =  string.Format(LocalizationManager.Instance.GetLocalizedText("IAP_Store_Product_Name", "Gold Bars"),amount);

			}
		}

		if(descriptionLabel != null)
		{
			descriptionLabel.text = item.localizedDescription;
		}

		if(item.localizedPriceString != null && item.localizedPriceString.Length > 0)
		{
			this.costLabel.text = item.localizedPriceString;
			this.ShowPurchaseableImage(true);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			costLabel.text = "...";
			this.ShowPurchaseableImage(false);
		}
		else
		{
			costLabel.text = "Buy!";
			this.ShowPurchaseableImage(true);
		}

		
		string imageName = "largegold";
		// Matching is by substring, so "xsmall" gives smallgold, "xlarge" and "xxlarge" contain
		// "large" and give mediumgold, and largegold remains only when no size word matches.
		if(item.LocalId.Contains("xsmall") || item.LocalId.Contains("small"))
		{
			imageName = "smallgold";
		}
		else if(item.LocalId.Contains("medium") || item.LocalId.Contains("large"))
		{
			imageName = "mediumgold";
		}
		
		if(mainImage != null)
		{
			mainImage.spriteName = imageName;
		}

		// A popular id takes precedence over a sale id.
		if (IAPStoreManager.Instance.popularIds.Contains(item.LocalId))
		{
			string labelHot = LocalizationManager.Instance.GetLocalizedText("Iap_hot_label", "Hot");
			this.SetSpecialObject(true, labelHot);

			
		}
		else if (IAPStoreManager.Instance.saleIds.Contains(item.LocalId))
		{
			string labelSale = LocalizationManager.Instance.GetLocalizedText("Iap_sale_label", "Sale");
			this.SetSpecialObject(true, labelSale);
		}
		else
		{
			this.SetSpecialObject(false);
		}
	}

	private void SetSpecialObject(bool show, string labelText = "")
	{
		if(specialObjects != null)
		{
			specialObjects.SetActive(show);
		}
		if(specialLabel != null)
		{
			specialLabel.text = labelText;
		}
	}
	
	private void ShowPurchaseableImage(bool show)
	{
		if(buyButton != null)
		{
			string imageName = show ? purchaseableImageName : unpurchaseableImageName;
			buyButton.spriteName = imageName;
			
			// Turning the collider off along with the grey sprite keeps the button from receiving
			// taps.
			if(buyButton.transform.GetComponent<Collider>() != null)
			{
				buyButton.transform.GetComponent<Collider>().enabled = show;	
			}
		}
	}

	public void OnPurchase()
	{
		IAPStoreManager.Instance.InitiatePurchase(_purchasebleItem.Id);		
	}
}
