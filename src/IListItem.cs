/*
 * Contract for a purchasable list entry: its identity, topic, upgrade and cash types, price and
 * reward, purchase flag, and conversion to and from string-keyed dictionaries.
 */
using System.Collections.Generic;

public interface IListItem {

	string ObjectId		{ get; set; }
	string ItemName		{ get; set; }
	
	ClickerConstants.TopicType ItemTopic		{ get; set; }
	ClickerConstants.UpgradeType UpgradeType	{ get; set; }
	ClickerConstants.CashType CashType			{ get; set; }

	double Reward	{ get; set; }
	double Price	{ get; set; }

	bool IsPurchased	{ get; set; }

	void SetData(Dictionary<string, object> gameData);
	void ResetData();
	/// <summary>
	/// Returns nothing, so its output goes into the caller-supplied dictionary.
	/// </summary>
	void ToDictionary(Dictionary<string, object> data);
	void FromDictionary(Dictionary<string, object> data);
}
