/*
 * Checks the gold store bought with real money: which packs it lists before and after a first
 * purchase, that a declined purchase changes nothing, and that the gold balance outlasts a
 * restart. Purchases are declined unless Unibiller.SucceedNextPurchaseForTest is called just
 * before the tap.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BillingTests : GameTest
{
	/// <summary>Plays the first-time tutorial, earns enough for the shop button and dismisses the hints up to it.</summary>
	static GameHost StartWithShopUnlocked()
	{
		GameHost host = StartPastTheFte(1e9);
		// Waits and taps hints until no tutorial is current and the PreShop hint has been seen;
		// the cap of 20 rounds stops a stuck tutorial from looping forever.
		for (int i = 0; i < 20 && (TutorialManager.Instance.CurrentTutorial != null || !TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.PreShop)); i++)
		{
			host.Run("wait 2");
			host.Run("tap tutorial");
		}
		host.Run("show");
		return host;
	}

	static int Packs(string screen, string idPart)
	{
		// Counts store rows: two spaces, then "tapit.", with idPart followed by a colon. ".first"
		// matches "tapit.small.base.first:", while ".base" only matches regular rows such as
		// "tapit.small.base:", because first-time rows continue with ".first".
		return screen.Split('\n').Count(line => line.StartsWith("  tapit.") && line.Contains(idPart + ":"));
	}

	[Fact]
	public void GetMoreGoldOpensTheStoreWithTheFirstTimePacksAndTheSaleHint()
	{
		GameHost host = StartWithShopUnlocked();
		host.Run("tap shop");
		host.Run("tap gold");
		string screen = host.Run("show");

		Assert.Contains("[IAPStore]", screen);
		Assert.Equal(6, Packs(screen, ".first"));
		Assert.Equal(0, Packs(screen, ".base"));
		// The first-time small pack lists 100 against 50 gold bars; the paid-purchase test credits
		// exactly 100 for it.
		Assert.Contains("tapit.small.base.first: 100 Gold Bars | 50 Gold Bars | First purchase bonus: double gold! | $1.99 [can buy]", screen);
		Assert.Contains("helpLabel: First purchase bonus: double gold in every pack!", screen);
	}

	[Fact]
	public void AnUnpaidPurchaseIsRefusedAndTheStoreTakesTapsAgain()
	{
		GameHost host = StartWithShopUnlocked();
		host.Run("tap shop");
		host.Run("tap gold");
		host.Run("tap tapit.medium.base.first");
		string screen = host.Run("show");

		Assert.Contains("log: Purchase PAYMENT_DECLINED: tapit.medium.base.first", screen);
		Assert.Equal(0, ClickerGameController.Instance.CurrentGoldTotal);
		Assert.False(ClickerGameController.Instance.HasBoughtGold);
		// After a decline the store controller stays enabled, so the next pack tap is accepted.
		Assert.True(Object.FindObjectOfType<IAPStoreController>().enabled);
		Assert.Equal(6, Packs(screen, ".first"));
		Assert.Equal("", host.Run("tap tapit.xsmall.base.first"));
		Assert.Contains("log: Purchase PAYMENT_DECLINED: tapit.xsmall.base.first", host.Run("show"));
	}

	[Fact]
	public void TheShopShowsTheGoldBalanceKeptAcrossStarts()
	{
		StartWithShopUnlocked();
		ClickerGameController.Instance.AddGold(25);
		// A fresh start must read the 25 gold back from the save.
		GameHost host = GameHost.Start();
		host.Run("tap shop");

		Assert.Contains("currentGold: 25", host.Run("show"));
	}

	[Fact]
	public void APaidPurchaseCreditsItsGoldAndSwitchesTheStoreToTheRegularPacks()
	{
		GameHost host = StartWithShopUnlocked();
		host.Run("tap shop");
		host.Run("tap gold");
		// Only the next purchase succeeds.
		Unibiller.SucceedNextPurchaseForTest();
		host.Run("tap tapit.small.base.first");
		string shop = host.Run("show");
		host.Run("tap gold");
		string store = host.Run("show");

		// 100 gold is credited for the first-time small pack, and afterwards the store lists only
		// the six regular packs.
		Assert.Equal(100, ClickerGameController.Instance.CurrentGoldTotal);
		Assert.True(ClickerGameController.Instance.HasBoughtGold);
		Assert.Contains("[ShopScreen]", shop);
		Assert.Contains("currentGold: 100", shop);
		Assert.Equal(0, Packs(store, ".first"));
		Assert.Equal(6, Packs(store, ".base"));
		Assert.Contains("tapit.medium.base: Hot | 150 Gold Bars | A pile of gold bars. | $4.99 [can buy]", store);
		Assert.Contains("tapit.xlarge.base: Sale | 800 Gold Bars | A cart of gold bars. | $19.99 [can buy]", store);
		Assert.Contains("tapit.small.base: 50 Gold Bars | A stack of gold bars. | $1.99 [can buy]", store);
	}
}
