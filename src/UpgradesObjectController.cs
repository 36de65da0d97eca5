/*
 * A single upgrade cell in the shop list. SetData fills it from a data dictionary, and Update
 * recomputes each frame whether the player can afford it. A purchase runs in two steps.
 * OnPurchaseCell deducts the price and triggers the "Remove" animation. OnRemoveAnimationComplete
 * then marks the upgrade purchased, regrids the list, notifies UpgradesManager and saves. The
 * GameObject is active only while the upgrade is unpurchased and marked showable, and this is
 * re-evaluated whenever either flag changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradesObjectController : MonoBehaviour, IListItem
{
    public UILabel nameLabel;
    public UILabel descriptionLabel;
    public UILabel costLabel;
    public UISprite imageSprite;

    public UISprite buyButton;

    public BoxCollider buyCollider;

    /// <summary>
    /// Found in Start on the cell's grandparent, and used to regrid the list after a purchase.
    /// </summary>
    private ItemListController _ilController;

    private bool _isPurchaseable = false;

    private string _itemName;
    private string _description;
    private ClickerConstants.TopicType _itemTopic;
    private ClickerConstants.UpgradeType _upgradeType;
    private ClickerConstants.CashType _cashType;
    private double _reward;
    private double _price;

    private bool _isPurchased;
    private bool _canBeShown;

    public string purchaseableImageName = "ButtonOrangeUp";
    public string unpurchaseableImageName = "ButtonSteelUp";

    /// <summary>
    /// The setter swaps the button sprite only when the value actually changes, so the per-frame
    /// writes from Update do not reset the sprite every frame.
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

            if (newValue != _isPurchaseable)
            {
                ShowPurchaseableImage(newValue);
            }

            _isPurchaseable = newValue;
        }
    }

    #region Getters Setters

    public string ObjectId
    {
        get;
        set;
    }

    public string ItemName
    {
        get
        {
            // Localized under "<ObjectId>_Name", with the raw name as the fallback, so ObjectId
            // must be set before this is read.
            return LocalizationManager.Instance.GetLocalizedText(ObjectId + "_Name", _itemName);
        }
        set
        {
            _itemName = value;
        }
    }

    public string Description
    {
        get
        {
            return LocalizationManager.Instance.GetLocalizedText(ObjectId + "_Description", _description);
        }
        set
        {
            _description = value;
        }
    }

    public ClickerConstants.TopicType ItemTopic
    {
        get
        {
            return _itemTopic;
        }
        set
        {
            _itemTopic = value;
        }
    }

    public ClickerConstants.UpgradeType UpgradeType
    {
        get
        {
            return _upgradeType;
        }
        set
        {
            _upgradeType = value;
        }
    }

    public ClickerConstants.CashType CashType
    {
        get
        {
            return _cashType;
        }
        set
        {
            _cashType = value;
        }
    }

    public double Reward
    {
        get
        {
            return _reward;
        }
        set
        {
            _reward = value;
        }
    }

    public double Price
    {
        get
        {
            return _price;
        }
        set
        {
            _price = value;
        }
    }

    /// <summary>
    /// Setting this to true deactivates the cell, and setting it to false reactivates the cell only
    /// if CanBeShown is true.
    /// </summary>
    public bool IsPurchased
    {
        get
        {
            return _isPurchased;
        }
        set
        {
            _isPurchased = value;
            SetCellActivity();
        }
    }

    public bool CanBeShown
    {
        get
        {
            return _canBeShown;
        }
        set
        {
            _canBeShown = value;
            SetCellActivity();
        }
    }

    #endregion

    #region Setup

    /// <summary>
    /// ObjectId is read first because the ItemName and Description getters build their localization
    /// keys from it. Enum.Parse throws on a Game, Type or CashType string that matches no enum
    /// name. Name and Description are stored only when their labels exist.
    /// </summary>
    public void SetData(Dictionary<string, object> data)
    {
        if (data != null)
        {
            if (data.ContainsKey("ObjectId"))
            {
                ObjectId = data["ObjectId"].ToString();
            }

            if (data.ContainsKey("Game"))
            {
                string game = data["Game"].ToString();
                _itemTopic = (ClickerConstants.TopicType)Enum.Parse(typeof(ClickerConstants.TopicType), game);
            }

            if (nameLabel != null && data.ContainsKey("Name"))
            {
                string name = data["Name"].ToString();
                ItemName = name;
                nameLabel.text = ItemName;
            }

            if (descriptionLabel != null && data.ContainsKey("Description"))
            {
                string description = data["Description"].ToString();

                Description = description;
                descriptionLabel.text = Description;
            }

            if (data.ContainsKey("Type"))
            {
                string type = data["Type"].ToString();
                _upgradeType = (ClickerConstants.UpgradeType)Enum.Parse(typeof(ClickerConstants.UpgradeType), type);
            }
            if (data.ContainsKey("Amount"))
            {
                _reward = JSONTools.ReadDouble(data["Amount"]);
            }

            if (data.ContainsKey("Cost"))
            {
                _price = JSONTools.ReadDouble(data["Cost"]);
            }
            if (data.ContainsKey("CashType"))
            {
                string cashType = data["CashType"].ToString();
                _cashType = (ClickerConstants.CashType)Enum.Parse(typeof(ClickerConstants.CashType), cashType);
            }

            if (data.ContainsKey("Image"))
            {
                string image = data["Image"].ToString();

                if (imageSprite != null)
                {
                    imageSprite.spriteName = image;
                }
            }

            // The price is formatted into costLabel and then prefixed with "$".
            ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(_price, costLabel, 2);
            if (costLabel != null)
            {
                costLabel.text = "$" + costLabel.text;
            }
        }
    }

    /// <summary>
    /// Marks the upgrade unpurchased, so the cell returns if CanBeShown, and re-enables the buy
    /// collider that OnPurchaseCell disabled.
    /// </summary>
    public void ResetData()
    {
        IsPurchased = false;
        if (buyCollider != null) buyCollider.enabled = true;
    }

    #endregion

    void Start()
    {
        if (buyButton != null)
        {
            buyButton.spriteName = unpurchaseableImageName;
        }

        // This expects the cell to sit exactly two levels below the ItemListController.
        _ilController = transform.parent.parent.GetComponent<ItemListController>();
        SetCellActivity();
    }

    void Update()
    {
        IsPurchaseable = ClickerGameController.Instance.CurrentCashTotal >= Price;
    }

    /// <summary>
    /// Only the purchased flag is saved, under this cell's ObjectId. Dictionary.Add throws if two
    /// cells share an ObjectId.
    /// </summary>
    public void ToDictionary(Dictionary<string, object> data)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("IsPurchased", IsPurchased);

        data.Add(ObjectId, dict);
    }

    public void FromDictionary(Dictionary<string, object> data)
    {
        object value = null;
        if (data.TryGetValue("IsPurchased", out value))
        {
            IsPurchased = Convert.ToBoolean(value);

            if (IsPurchased)
            {
                // A restored purchase is reported with prePurchased set to true, so the game
                // controller learns of it without an analytics event.
                UpgradesManager.Instance.UpgradePurchased(this, true);
            }
        }
    }

    /// <summary>
    /// The button's sprite and its own collider both follow affordability, so the button takes taps
    /// only while the player has enough cash.
    /// </summary>
    void ShowPurchaseableImage(bool show)
    {
        if (buyButton != null)
        {
            string imageName = show ? purchaseableImageName : unpurchaseableImageName;

            buyButton.spriteName = imageName;

            if (buyButton.transform.GetComponent<Collider>() != null)
            {
                buyButton.transform.GetComponent<Collider>().enabled = show;
            }
        }
    }

    public void OnPurchaseCell()
    {
        // If RemoveCash fails, nothing happens. On success the buy collider is disabled so the
        // cell cannot be bought twice. IsPurchased stays false until OnRemoveAnimationComplete
        // runs.
        if (ClickerGameController.Instance.RemoveCash(_price))
        {
            if (buyCollider != null) buyCollider.enabled = false;
            ClickerTopBarLights.Instance.DoLightShow();
            SoundManager.Instance.PlaySoundType(ClickerSound.buyUpgrade, 1f);
            Animator anim = GetComponent<Animator>();

            if (anim != null)
            {
                anim.SetTrigger("Remove");
            }
        }
    }

    void SetCellActivity()
    {
        // CanBeShown defaults to false, so a cell stays hidden until SetCellsToShow marks it.
        gameObject.SetActive(_isPurchased == false && CanBeShown);
    }

    public bool IsAvailableForPurchase()
    {
        // Unlike IsPurchaseable, this also requires the upgrade to be unpurchased.
        return ClickerGameController.Instance.CurrentCashTotal >= Price && IsPurchased == false;
    }

    /// <summary>
    /// This is the second purchase step. Setting IsPurchased deactivates the cell before the grid
    /// is updated, and the purchase is then reported as live and saved.
    /// </summary>
    public void OnRemoveAnimationComplete()
    {
        IsPurchased = true;

        if (_ilController != null)
        {
            _ilController.UpdateGrid(false);
        }

        UpgradesManager.Instance.UpgradePurchased(this, false);
        ClickerGameController.Instance.SaveData();
    }
}
