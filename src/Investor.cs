/*
 * Describes one investor upgrade loaded from a dictionary of data. Its price starts at the listed
 * cost and is compared against the investor total kept by InvestorManager. Text properties resolve
 * through the localization table at read time. ResetData and UpdateCost return ownership and price
 * to their starting values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Investor
{
	private string _itemName;

	private string _description;

	public Investor ()
	{
	}

	public Investor(Dictionary<string, object> data)
	{
		if(data != null)
		{
			if(data.ContainsKey("ObjectId"))
			{
				this.ObjectId = data["ObjectId"].ToString();
			}

			if(data.ContainsKey("Name"))
			{
				this.ItemName = data["Name"].ToString();
			}

			if(data.ContainsKey("Description"))
			{

				this.Description = data["Description"].ToString();
			}

			// Enum.Parse takes a member name or a numeric string and throws when the text matches
			// no member, so one bad value stops construction of the whole record.
			if(data.ContainsKey("Game"))
			{
				string topic = data["Game"].ToString();
				this.ItemTopic = (ClickerConstants.TopicType)(int)Enum.Parse(typeof(ClickerConstants.TopicType), topic);
			}

			if(data.ContainsKey("Type"))
			{
				string upgradeType = data["Type"].ToString();
				this.UpgradeType = (ClickerConstants.UpgradeType)(int)Enum.Parse(typeof(ClickerConstants.UpgradeType), upgradeType);
			}

			if(data.ContainsKey("CashType"))
			{
				string cashType = data["CashType"].ToString();
				this.CashType = (ClickerConstants.CashType)(int)Enum.Parse(typeof(ClickerConstants.CashType), cashType);
			}

			if(data.ContainsKey("Amount"))
			{
				// ReadDouble gives 0 for a string or any other non-numeric type instead of parsing
				// it.
				this.Reward = JSONTools.ReadDouble(data["Amount"]);
			}

			if(data.ContainsKey("Cost"))
			{
				this.StartingPrice = JSONTools.ReadDouble(data["Cost"]);
				// Price starts equal to the listed cost. Without a Cost key both stay 0, which
				// makes IsPurchasable and IsUnlocked true for any non-negative total.
				this.Price = this.StartingPrice;
			}

			if(data.ContainsKey("Image"))
			{
				this.ImageName = data["Image"].ToString();
			}

		}
	}

	#region Public Properties
	public string ObjectId{ get; set; }

	public string ItemName
	{
		get
		{
			return LocalizationManager.Instance.GetLocalizedText(this.ObjectId + "_Name", _itemName);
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
			return LocalizationManager.Instance.GetLocalizedText(this.ObjectId + "_Description", _description);
		}
		set
		{
			_description = value;
		}
	}

	public ClickerConstants.TopicType ItemTopic{ get; set; }

	public ClickerConstants.UpgradeType UpgradeType{ get; set; }

	public ClickerConstants.CashType CashType{ get; set; }

	public double Reward{ get; set; }

	public double StartingPrice{ get; set; }

	public double Price{ get; set; }

	public string ImageName{ get; set; }

	public bool IsPurchased{ get; set; }

    public bool IsPurchasable
    {
        get
        {
            return InvestorManager.Instance.CurrentInvestorTotal >= this.Price;
        }
    }

    public bool IsUnlocked
    {
        get
        {
            // Unlocks at four times the price: an investor priced at 250 shows as unlocked once
            // the total reaches 1000.
            return (InvestorManager.Instance.CurrentInvestorTotal >= Price * 4);
        }
    }

    #endregion

    public void UpdateCost()
	{
        this.Price = this.StartingPrice;
    }

    /// <summary>
    /// Clears only ownership and leaves Price as it is; UpdateCost is what restores the price.
    /// </summary>
    public void ResetData()
    {
        IsPurchased = false;
    }

}
