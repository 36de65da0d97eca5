// Stands in for the billing plug-in's (Unibill's) types: a product (PurchasableItem), the events a purchase raises
// (PurchaseEvent, PurchaseFailedEvent), the biller's start state (UnibillState) and the store platforms.
using System.Collections.Generic;
using Unibill.Impl;

public class PurchasableItem
{
	public string Id { get; private set; }
	/// <summary>The id on this device's store; the stand-in's store uses the same ids.</summary>
	public string LocalId { get; private set; }
	public string localizedTitle { get; private set; }
	public string localizedDescription { get; private set; }
	public string localizedPriceString { get; private set; }
	public Dictionary<BillingPlatform, Dictionary<string, object>> platformBundles { get; private set; }

	public PurchasableItem(string id, string title, string description, string price,
		Dictionary<BillingPlatform, Dictionary<string, object>> bundles)
	{
		Id = id;
		LocalId = id;
		localizedTitle = title;
		localizedDescription = description;
		localizedPriceString = price;
		platformBundles = bundles;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }

	public PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}
}

public enum PurchaseFailureReason { PAYMENT_DECLINED }

public class PurchaseFailedEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public PurchaseFailureReason Reason { get; private set; }

	public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason)
	{
		PurchasedItem = item;
		Reason = reason;
	}
}

public enum UnibillState { SUCCESS }

namespace Unibill.Impl
{
	public enum BillingPlatform { iOS_AppStore }
}
