/*
 * A list cell that wraps one Investor data object, copies its values to labels and sprites, and
 * handles buying it with shares. A purchase runs OnPurchaseCell, then a confirm dialog when the
 * price is at least 25% of held shares, then PurchaseAgreed. PurchaseAgreed spends shares through
 * InvestorManager.RemoveInvestors and triggers the "Remove" animation. OnRemoveAnimationComplete
 * then marks the item purchased, repositions the grid, notifies the manager and saves. The
 * interface setters are empty, so the interface values are always read from the Investor. Update
 * refreshes the button sprite and the cost text every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvestorObjectController : MonoBehaviour, IListItem
{
    #region FIELDS
    public UILabel nameLabel;
    public UILabel descriptionLabel;
    public UILabel costLabel;
    public UISprite imageSprite;
    public UISprite buyButton;
    public BoxCollider buyCollider;
	
    /// <summary>
    /// ShowPurchaseableImage swaps between this sprite name and the one below.
    /// </summary>
    public string purchaseableImageName = "ButtonOrangeUp";
    public string unpurchaseableImageName = "ButtonSteelUp";

    /// <summary>
    /// Found in Start and used only to reposition the grid after a purchase.
    /// </summary>
    private ItemListController _ilController;

    private Investor _investor;
    private bool _isPurchaseable = false;
    private bool _canBeShown = false;
    #endregion

    #region GETTERS & SETTERS
    /// <summary>
    /// The setter copies the name, description and image into whichever labels are assigned. Its
    /// fields are read straight away, so the value must not be null.
    /// </summary>
    public Investor Investor
    {
        get { return _investor; }
        set
        {
            _investor = value;
            if (nameLabel != null)
            {
                nameLabel.text = _investor.ItemName;
            }
            if (descriptionLabel != null)
            {
                descriptionLabel.text = _investor.Description;
            }
            if (imageSprite != null)
            {
                imageSprite.spriteName = _investor.ImageName;
            }
        }
    }
    /// <summary>
    /// The getter ignores _isPurchaseable and works the value out from the investor. The setter
    /// redraws the button only when the stored value changes.
    /// </summary>
    public bool IsPurchaseable
    {
        get { return Investor.IsPurchasable && Investor.IsUnlocked; }
        set
        {
            bool newValue = value;
            if (newValue != _isPurchaseable)
            {
                ShowPurchaseableImage(newValue);
            }
            _isPurchaseable = newValue;
        }
    }

    public bool IsUnlocked
    {
        get { return Investor.IsUnlocked; }
    }

    public string ObjectId
    {
        get { return Investor.ObjectId; }
        // The empty setters here and below discard any assignment made through the interface.
        set { }
    }

    public string ItemName
    {
        get { return Investor.ItemName; }
        set { }
    }

    public ClickerConstants.TopicType ItemTopic
    {
        get { return Investor.ItemTopic; }
        set { }
    }

    public ClickerConstants.UpgradeType UpgradeType
    {
        get { return Investor.UpgradeType; }
        set { }
    }

    public ClickerConstants.CashType CashType
    {
        get { return Investor.CashType; }
        set { }
    }

    public double Reward
    {
        get { return Investor.Reward; }
        set { }
    }

    public double Price
    {
        get { return Investor.Price; }
        set { }
    }

    public double StartingPrice
    {
        get { return Investor.StartingPrice; }
        set { }
    }

    public bool IsPurchased
    {
        get { return Investor.IsPurchased; }
        set { }
    }

    /// <summary>
    /// Each assignment immediately activates or deactivates the cell through SetCellActivity.
    /// </summary>
    public bool CanBeShown
    {
        get { return _canBeShown; }
        set
        {
            _canBeShown = value;
            SetCellActivity();
        }
    }
    #endregion

    #region PUBLIC_METHODS
    public void SetData(Dictionary<string, object> data)
    {
    }

    /// <summary>
    /// A purchasable item shows its price followed by "Shares" and its own image. Otherwise the
    /// cell shows an unlock threshold of four times the price and a lock icon; for example, a price
    /// of 50 shows "Unlocks at 200".
    /// </summary>
    private void UpdateTextDisplay()
    {
        if (Investor != null && costLabel != null && IsPurchaseable)
        {
            ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(Investor.Price, costLabel);
            costLabel.text += " " + LocalizationManager.Instance.GetLocalizedText("Misc_Shares", "Shares");
            imageSprite.spriteName = _investor.ImageName;
        }
        else if (Investor != null && costLabel != null)
        {
            costLabel.text = LocalizationManager.Instance.GetLocalizedText("Investor_Locked_First", "Unlocks at") + " " + ClickerHelpers.PrettyPrintDouble(Investor.Price * 4, 0);
            imageSprite.spriteName = "lockicon";
        }
    }

    private void UpdateCost()
    {
        Investor.UpdateCost();
        UpdateTextDisplay();
    }

    /// <summary>
    /// Resets the investor and re-enables the buy collider that PurchaseAgreed turned off.
    /// </summary>
    public void ResetData()
    {
        if (Investor != null)
        {
            Investor.ResetData();
        }

        if (buyCollider != null)
        {
            buyCollider.enabled = true;
        }
    }

    private void Start()
    {
        if (buyButton != null)
        {
            buyButton.spriteName = unpurchaseableImageName;
        }
        // Cells are attached under the grid, which the list controller looks for as its child
        // named "Grid", so the grandparent is expected to hold the controller.
        _ilController = transform.parent.parent.GetComponent<ItemListController>();
        
        // _canBeShown starts false, so a cell hides itself here until SetCellsToShow marks it
        // shown.
        SetCellActivity();
    }

    private void Update()
    {
        if (Investor != null)
        {
            // Re-evaluated every frame; this is what re-enables the button once the investor
            // becomes purchasable.
            ShowPurchaseableImage(Investor.IsPurchasable && Investor.IsUnlocked);
            UpdateTextDisplay();
        }
    }

    private void ShowPurchaseableImage(bool show)
    {
        if (buyButton != null)
        {
            string imageName = show ? purchaseableImageName : unpurchaseableImageName;
            buyButton.spriteName = imageName;
            if (buyButton.transform.GetComponent<Collider>() != null)
            {
                // The button's collider follows the same flag, so the steel-looking button cannot
                // be clicked.
                buyButton.transform.GetComponent<Collider>().enabled = show;
            }
        }
    }

    /// <summary>
    /// Writes only the purchase flag, under the investor's ObjectId. A second item with the same id
    /// makes Dictionary.Add throw.
    /// </summary>
    public void ToDictionary(Dictionary<string, object> data)
    {
        Dictionary<string, object> purchaseData = new Dictionary<string, object>();
        purchaseData.Add("IsPurchased", Investor.IsPurchased);
        data.Add(Investor.ObjectId, purchaseData);
    }

    public void FromDictionary(Dictionary<string, object> data)
    {
        object temp = null;

        if (data.TryGetValue("IsPurchased", out temp))
        {
            Investor.IsPurchased = Convert.ToBoolean(temp);
            if (Investor.IsPurchased)
            {
                // Reapplies the purchase effect with prePurchased set to true, so no analytics are
                // sent for loaded purchases.
                InvestorManager.Instance.InvestorUpgradePurchased(this, true);
            }
        }
        UpdateCost();
    }

    public void OnPurchaseCell()
    {
        if (Investor.IsPurchasable)
        {
            // For example, a price of 30 with 100 held shares gives 0.3, which brings up the
            // confirmation. With zero held shares the ratio is infinite, so the dialog also shows.
            double percentSpent = Price/InvestorManager.Instance.CurrentInvestorTotal;

            if (percentSpent >= 0.25)
            {
                string title = LocalizationManager.Instance.GetLocalizedText("Dialog_InvestorPurchase_Agree_Title", "Perk Purchase");
                string description = LocalizationManager.Instance.GetLocalizedText("Dialog_InvestorPurchase_Agree_Description", "You are about to spend 25% or more of your shares. \n\nAre you sure?");
                PopupDialog.Instance.ShowYesNoDialog(title, description, null, PurchaseAgreed, true, ClickerSound.selection);
            }
            else
            {
                PurchaseAgreed();
            }
        }
    }

    /// <summary>
    /// Does nothing if the balance is too small. On success the collider is disabled so the item
    /// cannot be bought twice while the animation plays.
    /// </summary>
    private void PurchaseAgreed()
    {
        if (InvestorManager.Instance.RemoveInvestors(Price))
        {
            if (buyCollider != null)
            {
                buyCollider.enabled = false;
            }
            ClickerTopBarLights.Instance.DoLightShow();
            SoundManager.Instance.PlaySoundType(ClickerSound.buyUpgrade);
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("Remove");
            }
        }
    }

    /// <summary>
    /// The purchased flag is set only here. Between the spend and this call, the item still reads
    /// as unpurchased.
    /// </summary>
    public void OnRemoveAnimationComplete()
    {
        Investor.IsPurchased = true;
        if (_ilController != null)
        {
            _ilController.UpdateGrid();
        }
        InvestorManager.Instance.InvestorUpgradePurchased(this);
        ClickerGameController.Instance.SaveData();
    }

    public bool IsAvailableForPurchase()
    {
        return Investor.IsPurchasable && !Investor.IsPurchased;
    }

    /// <summary>
    /// The cell is active only when it is unpurchased and marked to be shown.
    /// </summary>
    private void SetCellActivity()
    {
        bool activity = !Investor.IsPurchased && CanBeShown == true;
        gameObject.SetActive(activity);
    }
    #endregion
}
