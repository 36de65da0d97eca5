using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Binds one upgrade row to its data dictionary and persists only the purchased flag, keyed by
/// ObjectId.
/// </summary>
public class CasinoObjectController : MonoBehaviour, IListItem
{
    public UILabel nameLabel; // The text showing the name of this upgrade.
    public UILabel descriptionLabel; // The text showing the description of this upgrade.
    public UILabel costLabel; // The text showing the cost of this upgrade.
    public UISprite buyButton; // The button used to purchase (etc.) this upgrade.

    public string purchaseableImageName = "ButtonOrangeUp"; // The name of the sprite to use when this upgrade can be purchased.
    public string unpurchaseableImageName = "ButtonSteelUp"; // The name of the sprite to use when this upgrade cannot be purchased.

    private string _itemName;
    private ClickerConstants.TopicType _itemTopic;
    private ClickerConstants.UpgradeType _upgradeType;
	private ClickerConstants.CashType _cashType;
    private double _reward;
    private double _price;
    private bool _isPurchased;

	public string ObjectId
    {
        get;
        set;
    }

    /// <summary>
    /// The name of the Upgrade.  This will currently be displayed in the Upgrade list under the subject icon.
    /// </summary>
	public string ItemName
    {
        get
        {
            return this._itemName;
        }
        set
        {
            this._itemName = value;
        }
    }

    /// <summary>
    /// The subject area that this upgrade applies to.
    /// </summary>
    public ClickerConstants.TopicType ItemTopic
    {
        get
        {
            return this._itemTopic;
        }
        set
        {
            this._itemTopic = value;
        }
    }

    /// <summary>
    /// The type of upgrade this is.
    /// </summary>
    public ClickerConstants.UpgradeType UpgradeType
    {
        get
        {
            return this._upgradeType;
        }
        set
        {
            this._upgradeType = value;
        }
    }

	/// <summary>
    /// The type of cash used to pay for this upgrade.
    /// </summary>
    public ClickerConstants.CashType CashType
    {
        get
        {
            return this._cashType;
        }
        set
        {
            this._cashType = value;
        }
    }
	
	/// <summary>
    /// The amount the the game should be upgraded by when this item is purchased (depends on the upgrade type).
    /// </summary>
    public double Reward
    {
        get
        {
            return this._reward;
        }
        set
        {
            this._reward = value;
        }
    }

    /// <summary>
    /// The gold price of this upgrade.
    /// </summary>
    public double Price
    {
        get
        {
            return this._price;
        }
        set
        {
            this._price = value;
        }
    }

    /// <summary>
    /// Whether this item has been purchased or not (used for the gold upgrades).
    /// </summary>
    public bool IsPurchased
    {
        get
        {
            return this._isPurchased;
        }
        set
        {
            this._isPurchased = value;
        }
    }

	private void Start()
	{ 
		
	}
	
	private void Update()
	{
		
	}	

    /// <summary>
    /// Sets the data for this instance based on the passed in data.
    /// </summary>
    /// <param name="data">Data.</param>
    public void SetData(Dictionary<string, object> data)
    {
        // A null dictionary leaves every field and label unchanged, including the cost label.
        if (data != null)
        {
            if (data.ContainsKey("ObjectId"))
            {
                	// Must be set before ToDictionary runs, since it becomes the key of the saved
                	// entry.
                	this.ObjectId = data["ObjectId"].ToString();
            }

            if (data.ContainsKey("Game"))
            {
				string stringValue = data["Game"].ToString();
                // Enum.Parse throws on a "Game" value that names no TopicType, and this aborts the
                // rest of the load.
                this._itemTopic = (ClickerConstants.TopicType)Enum.Parse(typeof(ClickerConstants.TopicType), stringValue);
            }

            // The name is stored only when the label exists, so ItemName stays unset on a row
            // without a name label.
            if (nameLabel != null && data.ContainsKey("Name"))
            {
                string nameStringValue = data["Name"].ToString();
                this.nameLabel.text = nameStringValue;
                this._itemName = nameStringValue;
            }

            if (descriptionLabel != null && data.ContainsKey("Description"))
            {
                this.descriptionLabel.text = data["Description"].ToString();
            }
			
			if (data.ContainsKey("Cost"))
			{
				// Parsed through JSONTools so the value can arrive in any of the numeric shapes
				// that helper reads.
				this._price = JSONTools.ReadDouble(data["Cost"]);
			}
			
			if (data.ContainsKey("CashType"))
			{
				string stringValue = data["CashType"].ToString();
				// Parsed after Cost but before formatting, so the cost label shows the currency
				// from this same payload.
				this._cashType = (ClickerConstants.CashType)Enum.Parse(typeof(ClickerConstants.CashType), stringValue);
			}
			
			// Runs even when no Cost or CashType key is present, so it then formats the previous
			// price and cash type.
			this.costLabel.text = ClickerHelpers.FormatCost(this._price, this._cashType, 2);
        }
    }

    /// <summary>
    /// Resets the data for this instance.
    /// </summary>
    public void ResetData()
    {
        // Only the purchase flag is reset; the price, name and labels keep their last values.
        this.IsPurchased = false;
    }

    #region ISerialize Implementation

    // Converts important information about this instance to a Dictionary for serialization.
    public void ToDictionary(Dictionary<string, object> data)
    {
		
		// Next, create the dictionary that holds the actual data.
		Dictionary<string, object> itemData = new Dictionary<string, object>();
		itemData.Add("IsPurchased", this.IsPurchased);
		
		// Dictionary.Add throws if two rows share an ObjectId or if ObjectId is null.
		data.Add(this.ObjectId, itemData);
    }
	
    // Deserializes the data in the passed in Dictionary and stores information for this instance.
	public void FromDictionary(Dictionary<string, object> data)
	{
		object obj = null;
        if (data.TryGetValue("IsPurchased", out obj))
        {
            // A missing key keeps the current flag rather than clearing it.
            this.IsPurchased = Convert.ToBoolean(obj);
        }
	}
    #endregion
}
