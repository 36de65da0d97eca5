/*
 * Tests shares, perks, presents on machines and the gold shop, asserting exact amounts from the
 * screen dump. StartRich plays past the FTE with the given earnings and buys three machines. It
 * then waits long enough for the perks and shop buttons to open, and switches to fine frames.
 * SellShares and BuyGold open their screen only when it is hidden and run a sale or a paid gold
 * pack. Line picks one screen line, and PresentOn reports which machine shows a present.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SharesAndShopTests : GameTest
{
	static ClickerGameController Game => ClickerGameController.Instance;

	static InvestorManager Shares => InvestorManager.Instance;

	/// <summary>
	/// Ignores leading spaces and returns an empty string when no line matches, so string asserts
	/// fail on content instead of null.
	/// </summary>
	static string Line(string screen, string start) => screen.Split('\n').FirstOrDefault(line => line.TrimStart().StartsWith(start)) ?? "";

	/// <summary>
	/// A new game played past the FTE with `earnings` earned and the first three machines bought, then long enough for
	/// the hints that open the bottom buttons to come and go (the perks need 1e8 earned, the shop 5e8).
	/// </summary>
	static GameHost StartRich(double earnings = 4e13)
	{
		GameHost host = StartPastTheFte(earnings);
		host.Run("tap buy 2");
		host.Run("tap buy 3");
		// Coarse frames cover the minute's wait, then 0.05-second frames give finer timing for the
		// test.
		Engine.Step = 0.5f;
		host.Run("wait 60");
		Engine.Step = 0.05f;
		return host;
	}

	static string SellShares(GameHost host)
	{
		if (!Shares.listController.gameObject.activeInHierarchy) host.Run("tap perks");
		host.Run("tap sell");
		string dialog = host.Run("show");
		// "yes" confirms the sale; "no" declines the rate prompt that follows it.
		host.Run("tap yes");
		host.Run("tap no");
		return dialog;
	}

	/// <summary>Buys a gold pack in the store that the shop opens, paid for by the billing stand-in's test hook.</summary>
	static void BuyGold(GameHost host, string pack)
	{
		if (!ShopManager.Instance.listController.gameObject.activeInHierarchy) host.Run("tap shop");
		host.Run("tap gold");
		// Makes the next billing purchase succeed without a real payment.
		Unibiller.SucceedNextPurchaseForTest();
		host.Run("tap " + pack);
		host.Run("tap close");
		host.Run("tap shop");
	}

	/// <summary>
	/// Returns the 1-based machine number, or 0 when no machine shows a present, since FindIndex
	/// returns -1.
	/// </summary>
	static int PresentOn() => LevelUpObjectManager.Instance.Machines.FindIndex(m => m.presentObject.activeSelf) + 1;

	#region Jobs
	[Fact]
	public void PendingSharesGrowWithTheSquareRootOfLifetimeEarnings()
	{
		GameHost host = StartRich(4e13);
		host.Run("tap perks");
		Assert.Contains("claimInvestorTotalLabel: 305.00", host.Run("show"));

		Game.AddCash(5e13, false);
		host.Run("wait 0.1");

		string screen = host.Run("show");
		Assert.Contains("claimInvestorTotalLabel: 455.00", screen);
		Assert.Contains("totalInvestorLabel: 0.00", screen);
	}

	[Fact]
	public void SellingSharesStartsTheRunAgainWithTheShareBonusOnEveryPayout()
	{
		GameHost host = StartRich();

		string dialog = SellShares(host);
		string screen = host.Run("show");

		Assert.Contains("You are about to gain 305.00 shares.", dialog);
		// Each share adds 2% to profits, so 305 shares give 610% and a base pay of $1.00 becomes
		// $7.10.
		Assert.Contains("Claiming will increase your profits by 610%", dialog);
		Assert.Contains("totalInvestorLabel: 305.00", screen);
		Assert.Contains("claimInvestorTotalLabel: 0.00", screen);
		Assert.Contains("#1 Machine: Slot Machine x1, pays $7.10", screen);
		Assert.Contains("#2 Blackjack: Blackjack, buy for $42.00", screen);
		// The sale also resets cash to nearly nothing.
		Assert.True(Game.CurrentCashLerpTotal < 10);
		Assert.Equal(1, Game.LifeTimeResets);
	}

	[Fact]
	public void BuyingAPerkSpendsItsSharesAndAppliesItsBonus()
	{
		GameHost host = StartRich();
		SellShares(host);

		host.Run("tap Perk_Bonus_1");
		host.Run("wait 1");

		string screen = host.Run("show");
		// Perk_Bonus_1 costs 10 shares and raises each share to 3%: 295 × 3% = 885%, so a base pay
		// of $1.00 becomes $9.85.
		Assert.Contains("totalInvestorLabel: 295.00", screen);
		Assert.Contains("descriptionCountLabel: 3%", screen);
		Assert.Contains("#1 Machine: Slot Machine x1, pays $9.85", screen);
		Assert.DoesNotContain("Perk_Bonus_1", screen);
	}

	[Fact]
	public void WithFiveMachinesBoughtAPresentAppearsOnOneAndATapPaysItsPrize()
	{
		GameHost host = StartRich(1e6);
		host.Run("tap buy 4");
		// Four machines bring no present; the fifth does.
		Assert.Equal(0, PresentOn());

		host.Run("tap buy 5");
		host.Run("wait 0.1");
		int present = PresentOn();
		Assert.InRange(present, 1, 5);
		Assert.Contains("[present]", Line(host.Run("show"), "#" + present));

		double cashBefore = Game.CurrentCashLerpTotal;
		host.Run("tap present " + present);

		// A tenth of what the five machines earn a second: 0.1 * (2/1 + 20/2 + 400/4 + 8000/8 + 160000/16).
		string line = Line(host.Run("show"), "#" + present);
		Assert.EndsWith("+ $1,111.20", line.TrimEnd());
		Assert.DoesNotContain("[present]", line);
		Assert.True(Game.CurrentCashLerpTotal - cashBefore >= 1111.2);
	}

	[Fact]
	public void GoldFromAPaidPackBuysEachOfTheFourShopItems()
	{
		GameHost host = StartRich();
		BuyGold(host, "tapit.medium.base.first");
		// The medium pack gives 300 gold.
		Assert.Equal(300, Game.CurrentGoldTotal);

		host.Run("tap TimeWarp7");
		// The first three machines earn 2/1 + 20/2 + 400/4 = $112 a second, and 7 × 86400 s × 112
		// = $67,737,600.
		Assert.Contains("7 day skip and earn $67.74 Million?", host.Run("show"));
		double earned = Game.LifeTimeEarnings;
		host.Run("tap yes");
		Assert.True(Game.LifeTimeEarnings - earned >= 67737600);

		host.Run("tap Multiplier3x");
		host.Run("tap yes");
		Assert.Equal(3, ShopManager.Instance.ShopMultiplier);

		host.Run("tap Wheel4x");
		host.Run("tap yes");
		Assert.True(Game.HasBought4xWheel);

		host.Run("tap InvestorClaim");
		host.Run("tap yes");
		// InvestorClaim grants the 305 pending shares without a sale, so the reset count stays at
		// 0.
		Assert.Equal(305, Shares.CurrentInvestorTotal, 2);

		string screen = host.Run("show");
		Assert.Contains("currentGold: 160", screen);
		Assert.Contains("mulitplierLabel: 3x", screen);
		Assert.DoesNotContain("Wheel4x", screen);
		// The level-2 pay of $2 is scaled by the 305 shares (7.10) and the 3x multiplier, giving
		// $42.60.
		Assert.Contains("#1 Machine: Slot Machine x2, pays $42.60", screen);
		Assert.Equal(0, Game.LifeTimeResets);
	}
	#endregion

	#region Rules
	/// <summary>
	/// After a first sale at 4e13 awards 305 shares, more earnings make new pending shares. The
	/// dialog warns below 5 pending, or below a quarter of 305 (76.25), but the sale still goes
	/// ahead and adds them.
	/// </summary>
	[Theory]
	[InlineData(0, 0, "You should wait until you gain atleast 5 shares before resetting.")]
	[InlineData(1.6e13, 49.96, "You should wait until you gain at least 25% of your current shares before resetting.")]
	[InlineData(5e13, 145, "You are about to gain 145.00 shares.")]
	public void AfterASaleOnlySharesBeyondThoseAwardedArePendingAndTheSaleWarnsBelowFiveOrAQuarter(double moreEarnings, double pending, string dialog)
	{
		GameHost host = StartRich(4e13);
		SellShares(host);
		Game.AddCash(moreEarnings, false);
		host.Run("wait 0.1");
		Assert.Equal(pending, Shares.InvestorsGainedOnRestart, 2);

		Assert.Contains(dialog, SellShares(host));
		Assert.Equal(2, Game.LifeTimeResets);
		Assert.Equal(305 + pending, Shares.CurrentInvestorTotal, 2);
	}

	[Fact]
	public void APerkUnlocksAtFourTimesItsPriceInShares()
	{
		GameHost host = StartRich();
		SellShares(host);

		string screen = host.Run("show");
		// A 50-share price unlocks at 200 shares held, and the 800 unlock means Night Shift costs
		// 200.
		Assert.Contains("Perk_All_Profit: VIP Lounge | All profits +200% | 50 Shares [can buy]", screen);
		Assert.Contains("Perk_All_Speed: Night Shift | All games speed x2 | Unlocks at 800 [can't buy]", screen);
		// A locked perk cannot be tapped and costs nothing.
		Assert.StartsWith("can't tap", host.Run("tap Perk_All_Speed"));
		Assert.Equal(305, Shares.CurrentInvestorTotal, 2);
	}

	[Fact]
	public void TheShareBonusMultipliesWithProfitPerksAndBothLastAcrossARestart()
	{
		GameHost host = StartRich();
		SellShares(host);
		host.Run("tap Perk_Bonus_1");
		host.Run("tap Perk_All_Profit");
		host.Run("wait 1");
		// (1 + 245 shares * 3%) * (1 + 200%)
		Assert.Contains("#1 Machine: Slot Machine x1, pays $25.05", host.Run("show"));
		host.Run("quit");

		host = GameHost.Start();
		host.Run("tap perks");
		string screen = host.Run("show");
		Assert.Contains("#1 Machine: Slot Machine x1, pays $25.05", screen);
		Assert.Contains("totalInvestorLabel: 245.00", screen);
		// The bonus stays at 3% per share after the restart.
		Assert.Equal(3, Shares.Bonus);
	}

	/// <summary>
	/// The first row stands for a player who already had free gold, so the percents pick the prize,
	/// and with all three at zero it falls back to cash. Without free gold the first prize is gold,
	/// unless the hints are not yet done, as at 1e6 earnings, where it is cash.
	/// </summary>
	[Theory]
	[InlineData(4e13, true, 100, 0, 0, "+ $")]
	[InlineData(4e13, true, 0, 100, 0, "+ 1.00 Shares")]
	[InlineData(4e13, true, 0, 0, 100, "+ 1 Gold")]
	[InlineData(4e13, true, 0, 0, 0, "+ $")]
	[InlineData(4e13, false, 100, 0, 0, "+ 1 Gold")]
	[InlineData(1e6, false, 0, 0, 100, "+ $")]
	public void APresentsPrizeIsRolledFromThePercentsOnceTheHintsAreDoneAndTheFirstIsGold(double earnings, bool hadFreeGold, float cash, float shares, float gold, string prize)
	{
		GameHost host = StartRich(earnings);
		Game.HasFreeFairyGold = hadFreeGold;
		FairieManager.Instance.LoadFromParse(new List<object>
		{
			new Dictionary<string, object> { { "Fairie", "CashPrizePercent" }, { "Value", cash } },
			new Dictionary<string, object> { { "Fairie", "SharePrizePercent" }, { "Value", shares } },
			new Dictionary<string, object> { { "Fairie", "GoldPrizePercent" }, { "Value", gold } },
		});
		host.Run("tap buy 4");
		host.Run("tap buy 5");
		host.Run("wait 0.1");

		int present = PresentOn();
		host.Run("tap present " + present);

		Assert.Contains("] " + prize, Line(host.Run("show"), "#" + present));
		Assert.Equal(prize.EndsWith("Gold") ? 1 : 0, Game.CurrentGoldTotal);
		// The free-gold flag is set once a gold prize has been given.
		Assert.Equal(hadFreeGold || prize.EndsWith("Gold"), Game.HasFreeFairyGold);
	}

	[Fact]
	public void AfterTheFirstPresentTheNextWaitsItsDelayAndGoesUntappedAfterItsClickTime()
	{
		GameHost host = StartRich(1e6);
		FairieManager.Instance.LoadFromParse(new List<object>
		{
			new Dictionary<string, object> { { "Fairie", "MinPrizeTime" }, { "Value", 2 } },
			new Dictionary<string, object> { { "Fairie", "MaxPrizeTime" }, { "Value", 2 } },
			new Dictionary<string, object> { { "Fairie", "ClickTime" }, { "Value", 2 } },
		});
		host.Run("tap buy 4");
		host.Run("tap buy 5");
		host.Run("wait 0.1");
		host.Run("tap present " + PresentOn());

		// One present timer step per frame: frames as long as the fixed step keep it in game seconds.
		Engine.Step = Time.fixedDeltaTime;
		// Over eight seconds the next present is absent at 3.5 s, showing at 5.5 s and gone again
		// at 8 s, untapped.
		host.Run("wait 3.5");
		Assert.Equal(0, PresentOn());
		host.Run("wait 2");
		Assert.NotEqual(0, PresentOn());
		host.Run("wait 2.5");
		Assert.Equal(0, PresentOn());
	}

	[Fact]
	public void SellingSharesTakesAwayTheShownPresentAndFiveMachinesBringOneAgain()
	{
		GameHost host = StartRich();
		host.Run("tap buy 4");
		host.Run("tap buy 5");
		host.Run("wait 0.1");
		Assert.NotEqual(0, PresentOn());

		// The sale removes the present that was showing.
		SellShares(host);
		host.Run("tap close");
		// A one-second delay makes the new present show within the three-second wait.
		FairieManager.Instance.LoadFromParse(new List<object>
		{
			new Dictionary<string, object> { { "Fairie", "MinPrizeTime" }, { "Value", 1 } },
			new Dictionary<string, object> { { "Fairie", "MaxPrizeTime" }, { "Value", 1 } },
		});
		Game.AddCash(1e6, false);
		host.Run("wait 0.1");
		host.Run("tap buy 2");
		host.Run("tap buy 3");
		host.Run("tap buy 4");
		Assert.Equal(0, PresentOn());
		host.Run("tap buy 5");
		host.Run("wait 3");
		Assert.NotEqual(0, PresentOn());
	}

	[Fact]
	public void WithTooLittleGoldAShopItemShowsTheShortfallAndDecliningItsDialogTakesNothing()
	{
		GameHost host = StartRich();
		host.Run("tap shop");
		host.Run("tap TimeWarp7");
		string screen = host.Run("show");
		// TimeWarp7 costs 20 gold and none is held, so the help text shows the shortfall and no
		// dialog opens.
		Assert.Contains("helpLabel: You need 20 more gold bars to purchase this", screen);
		Assert.DoesNotContain("[dialogScreen]", screen);

		// Closes the hint before buying gold.
		host.Run("tap tutorial");
		BuyGold(host, "tapit.xsmall.base.first");
		double cash = Game.LifeTimeEarnings;
		host.Run("tap TimeWarp7");
		host.Run("tap no");
		Assert.Equal(40, Game.CurrentGoldTotal);
		// Declining kept the 40 gold and skipped no time.
		Assert.True(Game.LifeTimeEarnings - cash < 1e6);
	}

	[Fact]
	public void EachMultiplierAddsThreeTimesAndTheMultipliersAndTheWheelLastAcrossARestart()
	{
		GameHost host = StartRich();
		BuyGold(host, "tapit.medium.base.first");
		foreach (string item in new[] { "Multiplier3x", "Multiplier3x", "Wheel4x" })
		{
			host.Run("tap " + item);
			host.Run("tap yes");
		}
		host.Run("quit");

		host = GameHost.Start();
		host.Run("tap shop");
		string screen = host.Run("show");
		// Two 3x multipliers add up to 6x rather than multiplying to 9x.
		Assert.Contains("mulitplierLabel: 6x", screen);
		// With no shares, the level-2 pay of $2 times 6 gives $12.00.
		Assert.Contains("#1 Machine: Slot Machine x2, pays $12.00", screen);
		Assert.DoesNotContain("Wheel4x", screen);
		// The two multipliers and the wheel cost 130 of the 300 gold.
		Assert.Equal(170, Game.CurrentGoldTotal);
		// With the wheel bought, a wheel slot of value 4 pays 5.
		Assert.Equal(5, new SpinWheelData { value = 4 }.GetRealValue());
	}
	#endregion
}
