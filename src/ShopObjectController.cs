/*
 * Shows one shop entry and runs its purchase. SetData fills the entry's fields and labels from a
 * parsed dictionary. Update then re-checks every frame whether the player's cash or gold covers
 * the price, and that flag swaps the buy button's look. OnPurchase turns the entry's ObjectId into
 * a yes/no dialog. Only when the player confirms does the item's effect run, followed by
 * PurchaseReceipt, which takes the price in the entry's currency.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopObjectController : MonoBehaviour, IListItem
{
    public UILabel nameLabel;
    public UILabel descriptionLabel;
    public UILabel costLabel;
    public UISprite imageSprite;
    public UISprite buyButton;
    public string purchaseableImageName = "ButtonOrangeUp";
    public string unpurchaseableImageName = "ButtonSteelUp";

    private ItemListController _listController = null;
    private bool _isPurchaseable;

    private string _itemName;
    private string _description;
    private ClickerConstants.TopicType _itemTopic;
    private ClickerConstants.UpgradeType _upgradeType;
    private ClickerConstants.CashType _cashType;
    private double _reward;
    private double _price;
    private bool _isPurchased;

    /// <summary>
    /// Backed by _isPurchaseable, which starts false. A true-to-false or false-to-true change
    /// redraws the button, so no image change happens until the value first becomes true.
    /// </summary>
    public bool IsPurchaseable 
    { 
        get
        {
            return _isPurchaseable;
        }
        set
        {
            bool newValue = value;
            // Update assigns this every frame, so the button is only redrawn when the value flips
            // and not once per frame.
            if(newValue != _isPurchaseable)
            {
                ShowPurchaseableImage(newValue);
            }
            _isPurchaseable = newValue;   
        }
    }
    public string ObjectId { get; set; }
    /// <summary>
    /// Looks up the localized text under ObjectId + "_Name", with the stored name as the fallback.
    /// The key is built when the getter runs, so ObjectId must already be set, which is why SetData
    /// reads "ObjectId" first.
    /// </summary>
    public string ItemName 
    { 
        get { return LocalizationManager.Instance.GetLocalizedText(ObjectId + "_Name", _itemName); } 
        set 
        { 
            _itemName = value;
        }
    }
    public string Description 
    { 
        get { return LocalizationManager.Instance.GetLocalizedText(ObjectId + "_Description", _description); }
        set 
        {
            _description = value;
        }
    }
    public ClickerConstants.TopicType ItemTopic
    {
        get { return _itemTopic; }
        set { _itemTopic = value; }
    }
    public ClickerConstants.UpgradeType UpgradeType
    {
        get { return _upgradeType; }
        set { _upgradeType = value; }
    }
    public ClickerConstants.CashType CashType
    {
        get { return _cashType; }
        set { _cashType = value; }
    }
    public double Reward
    {
        get { return _reward; }
        set { _reward = value; }
    }
    public double Price
    {
        get { return _price; }
        set { _price = value; }
    }
    public bool IsPurchased
    {
        get { return _isPurchased; }
        set { _isPurchased = value; }
    }
    
    /// <summary>
    /// Each key is optional, and a missing key leaves that field as it was. A null dictionary
    /// changes nothing at all, not even the cost label.
    /// </summary>
    public void SetData(Dictionary<string, object> data)
    {
        if(data != null)
        {
            if(data.ContainsKey("ObjectId"))
            {
                ObjectId = data["ObjectId"].ToString();
            }
            if(data.ContainsKey("Game"))
            {
                string topicType = data["Game"].ToString();
                // Enum.Parse throws when the text matches no TopicType name, and that ends SetData
                // before any later field is read.
                ItemTopic = ((ClickerConstants.TopicType)System.Enum.Parse(typeof(ClickerConstants.TopicType), topicType));
            }
            if(nameLabel != null)
            {
                if(data.ContainsKey("Name"))
                {
                    string name = data["Name"].ToString();
                    // The setter stores the raw text, and the getter returns the localized
                    // version, which is what the label receives.
                    ItemName = name;
                    nameLabel.text = ItemName;
                }
            }
            if(descriptionLabel != null)
            {
                if(data.ContainsKey("Description"))
                {
                    string description = data["Description"].ToString();
                    Description = description;
                    descriptionLabel.text = Description;
                }
            }
            if(data.ContainsKey("Type"))
            {
                string type = data["Type"].ToString();
                UpgradeType = ((ClickerConstants.UpgradeType)System.Enum.Parse(typeof(ClickerConstants.UpgradeType), type));
            }
            if(data.ContainsKey("Amount"))
            {
                Reward = JSONTools.ReadDouble(data["Amount"]);
            }
            if(data.ContainsKey("Cost"))
            {
                Price = JSONTools.ReadDouble(data["Cost"]);
            }
            if(data.ContainsKey("CashType"))
            {
                string cashType = data["CashType"].ToString();
                CashType = ((ClickerConstants.CashType)System.Enum.Parse(typeof(ClickerConstants.CashType), cashType));
            }
            if(data.ContainsKey("Image"))
            {
                string image = data["Image"].ToString();
                if(imageSprite != null)
                {
                    imageSprite.spriteName = image;
                }
            }
            // Runs after "Cost" and "CashType" are read, so the label uses the new price and
            // currency. With no such keys it falls back to the defaults of 0 and the first
            // CashType value.
            costLabel.text = ClickerHelpers.FormatCost(_price, _cashType, 0);
        }
    }

    public void ResetData()
    {

    }
    
    /// <summary>
    /// Writes only an empty entry keyed by ObjectId. Dictionary.Add throws if that key is already
    /// present.
    /// </summary>
    public void ToDictionary(Dictionary<string, object> data)
    {
        data.Add(ObjectId, new Dictionary<string, object>());
    }
    
    public void FromDictionary(Dictionary<string, object> data)
    {

    }

    void Start () 
    {
    
    }

    void Update () 
    {
        // Only Cash and Gold are checked, so any other CashType value leaves IsPurchaseable as it
        // was.
        if(CashType == ClickerConstants.CashType.Cash)
        {
            IsPurchaseable = ClickerGameController.Instance.CurrentCashTotal >= _price;
        }
        if(CashType == ClickerConstants.CashType.Gold)
        {
            IsPurchaseable = ClickerGameController.Instance.CurrentGoldTotal >= _price;

        }
    }

    /// <summary>
    /// Only the four ObjectIds tested below do anything. Any other id just logs. Money is never
    /// taken here; it is taken only inside a dialog's confirm callback, through PurchaseReceipt.
    /// </summary>
    public void OnPurchase()
    {
        if(!IsPurchaseable)
        {
            Debug.Log("Can't purchase: " + _itemName);
            // The shortfall is measured against the balance of the item's currency. For example,
            // price 50 with 30 gold gives 20.
            bool cash = CashType == ClickerConstants.CashType.Cash;
            double shortfall = _price - (cash ? ClickerGameController.Instance.CurrentCashTotal : ClickerGameController.Instance.CurrentGoldTotal);
            
            string title = LocalizationManager.Instance.GetLocalizedText("Dialog_Not_Enough_Gold_Title", "Not Enough Gold");
            string message = cash ? LocalizationManager.Instance.GetLocalizedText("Dialog_Not_Enough_Cash_Description", "You need {0} more to purchase this")
                : LocalizationManager.Instance.GetLocalizedText("Dialog_Not_Enough_Gold_Description_2", "You need {0} more gold bars to purchase this");
            // Cash shortfalls go through PrettyPrintCash, while gold shortfalls are shown as the
            // raw number.
            message = string.Format(message, cash ? ClickerHelpers.PrettyPrintCash(shortfall) : shortfall.ToString());
            TutorialManager.Instance.ShowManualTutorial(message, true, true);
            return;
        }
       
        Debug.Log("Purchasing " + _itemName);
        ClickerGameController cgc = ClickerGameController.Instance;

        // Claim Shares
        if(ObjectId.Equals("InvestorClaim"))
        {
            // Read before the dialog opens, so confirming claims the count shown in the message,
            // even if the live value has changed by then.
            double investorsGained = InvestorManager.Instance.InvestorsGainedOnRestart;
            string title = LocalizationManager.Instance.GetLocalizedText("Dialog_Shares_Claimed_Title", "Claim Shares");
            string message1 = LocalizationManager.Instance.GetLocalizedText("Dialog_Do_You_Want", "Are you sure you want to purchase");
            string message2 = LocalizationManager.Instance.GetLocalizedText("Dialog_Shares_Claimed_Description", "{0} shares without resetting?");
            message2 = string.Format(message2, ClickerHelpers.PrettyPrintDouble(investorsGained, 2));
            // The delegate runs only if the player picks yes. Declining leaves the balance and the
            // game state untouched.
            PopupDialog.Instance.ShowYesNoDialog(title, message1, message2, delegate {
                ShopManager.Instance.StartSharesAnimation(investorsGained);
                cgc.InvestorsClaimed();
                PurchaseReceipt();
            }, false, ClickerSound.buyUpgrade);
        }
        // 7 day skip
        else if(ObjectId.Equals("TimeWarp7"))
        {
            // 604800 is 7 × 24 × 3600, the seconds in a week. The earnings are worked out once,
            // before the dialog, and the same amount is both shown and added on confirm.
            double earnings = cgc.EarningsInTimePeriod(604800);
            string message1 = LocalizationManager.Instance.GetLocalizedText("Dialog_Do_You_Want", "Are you sure you want to purchase");
            string title = LocalizationManager.Instance.GetLocalizedText("Dialog_7_Day_Skip_Title", "7 Day Skip");
            string message2 = LocalizationManager.Instance.GetLocalizedText("Dialog_7_Day_Skip_Description", "7 day skip and earn ${0}?");
            message2 = string.Format(message2, ClickerHelpers.PrettyPrintDouble(earnings, 2));
            PopupDialog.Instance.ShowYesNoDialog(title, message1, message2, delegate {
                cgc.AddCash(earnings, false);
                ShopManager.Instance.StartDaySkipAnimation(earnings);
                PurchaseReceipt();
            }, false, ClickerSound.buyUpgrade);
        }
        // Multiplier
        else if(ObjectId.Equals("Multiplier3x"))
        {
            string message1 = LocalizationManager.Instance.GetLocalizedText("Dialog_Do_You_Want", "Are you sure you want to purchase");
            string title = LocalizationManager.Instance.GetLocalizedText("Dialog_Multiplier_Title", "Multiplier");
            string message2 = LocalizationManager.Instance.GetLocalizedText("Dialog_Multiplier_Description", "+3x profit Multiplier?");
            PopupDialog.Instance.ShowYesNoDialog(title, message1, message2, delegate {
                ShopManager.Instance.MultiplierPurchased();
                ShopManager.Instance.StartMultiplierAnimation();
                PurchaseReceipt();
            }, false, ClickerSound.buyUpgrade);
        }
        // Wheel
        else if(ObjectId.Equals("Wheel4x"))
        {
            string message1 = LocalizationManager.Instance.GetLocalizedText("Dialog_Do_You_Want", "Are you sure you want to purchase");
            string title = LocalizationManager.Instance.GetLocalizedText("Dialog_Wheel4x_Title", "4x Wheel");
            string message2 = LocalizationManager.Instance.GetLocalizedText("Dialog_Wheel4x_Description", "improved wheel mulitpliers?");
            PopupDialog.Instance.ShowYesNoDialog(title, message1, message2, delegate {
                // Sets the flag that SpinWheelData.GetRealValue reads, which raises every wheel
                // prize by one from the next spin on.
                ClickerGameController.Instance.HasBought4xWheel = true;
                ShopManager.Instance.StartWheelAnimation();
                PurchaseReceipt();
            }, false, ClickerSound.buyUpgrade);
        }
    }


    /// <summary>
    /// Takes the price in the entry's own currency, plays the top-bar light show and reports the
    /// sale to analytics.
    /// </summary>
    private void PurchaseReceipt()
    {
        ClickerGameController cgc = ClickerGameController.Instance;
        if(CashType == ClickerConstants.CashType.Cash)
        {
            cgc.RemoveCash(_price);
        }
        if(CashType == ClickerConstants.CashType.Gold)
        {
            cgc.RemoveGold(_price);
        }
        ClickerTopBarLights.Instance.DoLightShow();

        // Analytics only gets a report when this entry is found in the shop list. The index is
        // sent 1-based, so the first entry reports 1.
        ItemListController listController = ShopManager.Instance.listController;
        if(listController != null && listController.Items != null)
        {
            int indexOfItem = ShopManager.Instance.listController.Items.IndexOf(this);
            if(indexOfItem >= 0)
            {
                ClickerAnalytics.Instance.ReportGoldShopPurchase(indexOfItem + 1);
            }
        }
            
    }
        
    /// <summary>
    /// true shows purchaseableImageName and enables the button's collider. false shows the steel
    /// image and disables the collider, so the button cannot be tapped.
    /// </summary>
    private void ShowPurchaseableImage(bool show)
    {
        if(buyButton != null)
        {
            
            string imageName = show == true ? purchaseableImageName: unpurchaseableImageName;
            buyButton.spriteName = imageName;
	        if(buyButton.transform.GetComponent<Collider>() != null)
            {
                buyButton.transform.GetComponent<Collider>().enabled = show;
            }
        }
    }
}
