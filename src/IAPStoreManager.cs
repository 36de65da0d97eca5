/*
 * Builds the store's item lists from server data and the Unibiller catalog, starts purchases and
 * handles the biller's callbacks. Setup fills the full and first-time lists that
 * IAPStoreController reads; InitiatePurchase disables the registered controller until a completed,
 * deferred or failed callback enables it again. A completed purchase is reported to analytics,
 * marks the player as having bought gold, and plays sound, particles and a light show.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class IAPStoreManager : MonoBehaviour 
{
	public IAPStoreController IAPStoreController;
	public GameObject shopScreen;
	public ClickerButtonColor shopColor;
	public ClickerUIController uiController;
	

	public ParticleSystem goldParticle;
	private static IAPStoreManager _instance;
	private List<PurchasableItem> _purchasableItems = new List<PurchasableItem>();
	private List<PurchasableItem> _firstTimePurchasableItems = new List<PurchasableItem>();

	public GameObject saleBanner;

	public List<string> saleIds = new List<string>();
	public List<string> popularIds = new List<string>();

	public 	List<PurchasableItem> PurchasableItems
	{
		get
		{	
			return _purchasableItems;
		}
	}
	
	public List<PurchasableItem> FirstTimePurchasableItems
	{
		get
		{	
			return _firstTimePurchasableItems;
		}
	}

	public static IAPStoreManager Instance
	{
		get	
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<IAPStoreManager>();
			}
			return _instance;
		}		
	}

	private void Start () 
	{
		// Handlers are attached before Initialise so that the ready event and any early callbacks
		// reach them.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		Unibiller.onPurchaseDeferred += onDeferred;
		Unibiller.Initialise();

		if (goldParticle != null)
		{
			goldParticle.gameObject.layer = LayerMask.NameToLayer("Particle");
		}
	}

	void Update()
	{
		// Runs each frame, so the sale banner hides as soon as HasBoughtGold becomes true.
		SetUpsellFirstTimeBuy(!ClickerGameController.Instance.HasBoughtGold);
	}

	private void SetUpsellFirstTimeBuy(bool show)
	{
		if (this.saleBanner != null)
		{
			this.saleBanner.SetActive(show);
		}
	}

	public void Setup(List<object> data)
	{
		// These fixed ids select the first-time items from the catalog, independent of the server
		// data.
		List<string> firstTimeIds = new List<string>();
		firstTimeIds.Add("tapit.xsmall.base.first");
		firstTimeIds.Add("tapit.small.base.first");
		firstTimeIds.Add("tapit.medium.base.first");
		firstTimeIds.Add("tapit.large.base.first");
		firstTimeIds.Add("tapit.xlarge.base.first");
		firstTimeIds.Add("tapit.xxlarge.base.first");

		List<string> goldIds = new List<string>();

		// Each data entry with a ProductId adds that id to the full list; a true Deal flag also
		// marks it popular and a true Sale flag marks it on sale, and an id may be both.
		for(int i = 0; i < data.Count; i++)
		{
			Dictionary<string,object> goldIAP = data[i] as Dictionary<string,object>;
			
			if(goldIAP.ContainsKey("ProductId"))
			{
				string id = goldIAP["ProductId"] as string;
				goldIds.Add(id);

				if (goldIAP.ContainsKey("Deal"))
				{
					bool onPopular = Convert.ToBoolean(goldIAP["Deal"]);
					if (onPopular)
					{
						popularIds.Add(id);
					}
				} 
				if (goldIAP.ContainsKey("Sale"))
				{
					bool onSale = Convert.ToBoolean(goldIAP["Sale"]);
					if (onSale)
					{
						saleIds.Add(id);
					}
				} 
			}
		}

		
		// Only catalog items are kept, so an id in the data but absent from the catalog is
		// dropped; one item may land in both lists.
		foreach (PurchasableItem item in Unibiller.AllPurchasableItems)
		{
			if(goldIds.Contains(item.Id))
			{
				_purchasableItems.Add(item);
			}
			
			if(firstTimeIds.Contains(item.Id))
			{
				_firstTimePurchasableItems.Add(item);
			}
		}
	}

	public void InitiatePurchase(string purchasableItemId)
	{
		Debug.Log("Purchasing " + purchasableItemId);

		if (IAPStoreController != null)	
		{
			IAPStoreController.enabled = false;
		}

		Unibiller.initiatePurchase(purchasableItemId);
	}

	private void onBillerReady(UnibillState state)
	{
		Debug.Log("onBillerReady:" + state);
		
		if (IAPStoreController != null)	
		{
			IAPStoreController.UpdateIAP();
		}
	}
	
	private void onTransactionsRestored (bool success)
	{
		Debug.Log("Transactions restored.");
	}

	private void onPurchased(PurchaseEvent e)
    {
		if (IAPStoreController != null)	
		{
			IAPStoreController.enabled = true;
		}

		if (uiController != null && shopScreen != null && shopColor != null)
		{
			uiController.OnClickOpenUI(shopScreen, shopColor);
		}

		//Lets handle success
		PurchasableItem item = e.PurchasedItem;
		// The price tier from the iOS App Store bundle defaults to 1 when the bundle has no tier.
		Dictionary<string, object> bundle = item.platformBundles[Unibill.Impl.BillingPlatform.iOS_AppStore];
		int priceTier = 1;
		if (bundle != null && bundle.ContainsKey("appleAppStorePriceTier") && bundle["appleAppStorePriceTier"] != null)
		{
			priceTier = Convert.ToInt32(bundle["appleAppStorePriceTier"]);
		}
		ClickerAnalytics.Instance.ReportRealPurchase(item.LocalId, priceTier, e.Receipt);
		// HasBoughtGold is set and saved only on the first purchase; from then on the store lists
		// the full items and the sale banner hides.
		if (!ClickerGameController.Instance.HasBoughtGold)
		{
			ClickerGameController.Instance.HasBoughtGold = true;
			ClickerGameController.Instance.SaveData();
		}
		
		SoundManager.Instance.PlaySoundType(ClickerSound.storePurchase, 0.4f);
		if (goldParticle != null)
		{
			goldParticle.Play();
		}

		ClickerTopBarLights.Instance.DoLightShow();
    }

	private void  onDeferred(PurchasableItem item)
	{
		if (IAPStoreController != null)	
		{
			IAPStoreController.enabled = true;
		}

		Debug.Log("Purchase deferred blud: " + item.Id);
	}
	
	private void onFailed(PurchaseFailedEvent failedEvent)
	{
		if (IAPStoreController != null)	
		{
			IAPStoreController.enabled = true;
		}

		Debug.Log("Purchase " + failedEvent.Reason.ToString() + ": " + failedEvent.PurchasedItem.Id);
	}

	public int GetValueFromTitle(string title)
	{
		// Takes the first run of digits: "1,000 Gold" gives 1, and a title with no digits gives 0
		// because TryParse fails.
		string numberString = Regex.Match(title, @"\d+").Value;
		int amount = 0;
		int.TryParse(numberString, out amount);
		return amount;
	}
}
