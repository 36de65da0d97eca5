// Stands in for the billing plug-in (Unibill's Unibiller): sells the packs in UnibillInventory and keeps the virtual
// currency balances ("Gold") in a file in the device's data folder, so they last across starts. Nobody pays here: every
// purchase fails as unpaid, except the next one after a test calls SucceedNextPurchaseForTest(), which completes with
// a receipt and credits the pack's gold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Unibill.Impl;
using UnityEngine;

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseDeferred;

	private static PurchasableItem[] _items;
	private static Dictionary<string, decimal> _balances;
	private static bool _succeedNextPurchase;

	public static PurchasableItem[] AllPurchasableItems
	{
		get
		{
			if (_items == null)
			{
				_items = Array.ConvertAll(UnibillInventory.Packs, p => new PurchasableItem(p.Id, p.Title, p.Description, p.Price,
					new Dictionary<BillingPlatform, Dictionary<string, object>>
					{
						{ BillingPlatform.iOS_AppStore, new Dictionary<string, object> { { "appleAppStorePriceTier", p.PriceTier } } }
					}));
			}
			return _items;
		}
	}

	private static string BalanceFile
	{
		get { return Path.Combine(Engine.DataFolder, "unibill_balances.json"); }
	}

	private static Dictionary<string, decimal> Balances
	{
		get
		{
			if (_balances == null)
			{
				_balances = File.Exists(BalanceFile)
					? JsonSerializer.Deserialize<Dictionary<string, decimal>>(File.ReadAllText(BalanceFile))
					: new Dictionary<string, decimal>();
			}
			return _balances;
		}
	}

	public static void Initialise()
	{
		// Scripts destroyed since an earlier start (the engine's reset) stop hearing the biller.
		onBillerReady = Live(onBillerReady);
		onTransactionsRestored = Live(onTransactionsRestored);
		onPurchaseFailed = Live(onPurchaseFailed);
		onPurchaseCompleteEvent = Live(onPurchaseCompleteEvent);
		onPurchaseDeferred = Live(onPurchaseDeferred);
		_balances = null;

		Debug.Log("Unibill: ready with " + AllPurchasableItems.Length + " products");
		if (onBillerReady != null)
		{
			onBillerReady(UnibillState.SUCCESS);
		}
	}

	/// <summary>Test hook: the next purchase is paid for.</summary>
	public static void SucceedNextPurchaseForTest()
	{
		_succeedNextPurchase = true;
	}

	public static void initiatePurchase(string purchasableId)
	{
		PurchasableItem item = Array.Find(AllPurchasableItems, i => i.Id == purchasableId);
		if (item == null)
		{
			Debug.LogError("Unibill: unknown product " + purchasableId);
			return;
		}

		if (!_succeedNextPurchase)
		{
			Debug.Log("Unibill: purchase of " + purchasableId + " not paid");
			if (onPurchaseFailed != null)
			{
				onPurchaseFailed(new PurchaseFailedEvent(item, PurchaseFailureReason.PAYMENT_DECLINED));
			}
			return;
		}

		_succeedNextPurchase = false;
		int gold = Array.Find(UnibillInventory.Packs, p => p.Id == purchasableId).Gold;
		CreditBalance("Gold", gold);
		string receipt = JsonSerializer.Serialize(new { Store = "UnibillStandIn", TransactionID = Guid.NewGuid().ToString("N"), ProductId = purchasableId });
		Debug.Log("Unibill: purchased " + purchasableId + ", " + gold + " Gold credited");
		if (onPurchaseCompleteEvent != null)
		{
			onPurchaseCompleteEvent(new PurchaseEvent(item, receipt));
		}
	}

	public static decimal GetCurrencyBalance(string currencyId)
	{
		decimal balance;
		return Balances.TryGetValue(currencyId, out balance) ? balance : 0m;
	}

	public static void CreditBalance(string currencyId, decimal amount)
	{
		SetBalance(currencyId, GetCurrencyBalance(currencyId) + amount);
	}

	/// <summary>False, and nothing taken, when the balance is short of amount.</summary>
	public static bool DebitBalance(string currencyId, decimal amount)
	{
		decimal balance = GetCurrencyBalance(currencyId);
		if (balance < amount)
		{
			return false;
		}
		SetBalance(currencyId, balance - amount);
		return true;
	}

	private static void SetBalance(string currencyId, decimal balance)
	{
		Balances[currencyId] = balance;
		Directory.CreateDirectory(Engine.DataFolder);
		File.WriteAllText(BalanceFile, JsonSerializer.Serialize(Balances));
	}

	private static T Live<T>(T handlers) where T : Delegate
	{
		if (handlers == null)
		{
			return null;
		}
		Delegate live = null;
		foreach (Delegate d in handlers.GetInvocationList())
		{
			if (!(d.Target is UnityEngine.Object owner) || owner != null)
			{
				live = Delegate.Combine(live, d);
			}
		}
		return (T)live;
	}
}
