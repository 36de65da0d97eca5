/*
 * Holds one casino's record, built from a loosely typed dictionary of loaded data, and checks it
 * against the game's current cash total. Name and description are looked up in the localization
 * table on every read, and the stored text is the fallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Casino
{
	private string _casinoName;
	private string _casinoDescription;

	private bool _isPurchased;


	public Casino()
	{
	}

	/// <summary>
	/// Each key is optional. A missing key leaves that property at its default, and a null
	/// dictionary gives an empty record.
	/// </summary>
	public Casino(Dictionary<string, object> data)
	{
		if(data != null)
		{
			if(data.ContainsKey("ObjectId"))
			{
				this.ObjectId = data["ObjectId"].ToString();
			}

			if(data.ContainsKey("Name"))
			{
				this.CasinoName = data["Name"].ToString();
			}

			if(data.ContainsKey("Description"))
			{
				this.CasinoDescription = data["Description"].ToString();
			}

			if(data.ContainsKey("Cost"))
			{
				this.CasinoCost = System.Convert.ToDouble(data["Cost"]);
			}

			if(data.ContainsKey("GooglePlayAchievement"))
			{
				this.GooglePlayAchievement = data["GooglePlayAchievement"].ToString();
			}
		}
	}

	#region Public Properties

	#region Data

	public string ObjectId {get;set;}

	public string GooglePlayAchievement { get; set; }


	public string CasinoName
	{
		get
		{
			return LocalizationManager.Instance.GetLocalizedText(this.ObjectId + "_Name", _casinoName);
		}
		set
		{
			_casinoName = value;
		}
	}

	public string CasinoDescription
	{
		get
		{
			return LocalizationManager.Instance.GetLocalizedText(this.ObjectId + "_Description", _casinoDescription);
		}
		set
		{
			_casinoDescription = value;
		}
	}

	public double CasinoCost {get;set;} 

	public double PriceModifier {get;set;} 

	public double ProfitModifier {get;set;} 

	#endregion

	#region Runtime Properties
	public bool IsPurchased
	{
		get
		{
			// A cost of zero counts as owned whatever was last assigned to IsPurchased.
			return CasinoCost == 0 ? true : _isPurchased;
		}

		set
		{
			_isPurchased = value;
		}
	}

	public bool IsPurchaseable
	{
		get
		{
			return (ClickerGameController.Instance.CurrentCashTotal >= CasinoCost);
		}
	}
	#endregion

	#endregion
}
