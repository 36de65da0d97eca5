/*
 * Checks the core clicker loop: starting cash, buying machines at 1x, 10x and 50x, payout cycles,
 * levels and stars, upgrades, price formatting, save and load, and offline earnings. Job tests
 * drive host commands, while rule tests call ClickerGameController and LevelUpObjectManager
 * directly. Machines keep earning during a tap, so cash spent is worked out as the drop in cash
 * plus the rise in LifeTimeEarnings over that tap. MoveSaveTimeBack edits the saved time between a
 * quit and a start to fake time away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
	static ClickerGameController Game => ClickerGameController.Instance;

	/// <summary>
	/// Machine numbers start at 1, as on screen.
	/// </summary>
	static LevelupObjectController Machine(int number) => LevelUpObjectManager.Instance.Machines[number - 1];

	static string MachineLines(string screen)
	{
		// Keeps only machine rows (those starting "  #") and removes " in hh:mm:ss" countdowns, so
		// screens read at different moments compare equal.
		return string.Join("\n", screen.Split('\n').Where(line => line.StartsWith("  #")).Select(line => Regex.Replace(line, @" in \d\d:\d\d:\d\d", "")));
	}

	static void MoveSaveTimeBack(double seconds)
	{
		var save = (Dictionary<string, object>)MiniJsonEL.Json.Deserialize(PlayerPrefs.GetString("GameSave"));
		// RoundtripKind keeps the saved time's kind, so moving it back and writing it with "o"
		// does not shift it by a time zone.
		DateTime saved = DateTime.Parse(save["SaveTime"].ToString(), null, System.Globalization.DateTimeStyles.RoundtripKind);
		save["SaveTime"] = saved.AddSeconds(-seconds).ToString("o");
		PlayerPrefs.SetString("GameSave", MiniJsonEL.Json.Serialize(save));
		// Save writes the edited prefs before the next Start reads them.
		PlayerPrefs.Save();
	}

	#region Jobs
	[Fact]
	public void NewGameHasTheCashForTheFirstMachineAndTheFteLocksTheMultiplier()
	{
		GameHost host = GameHost.Start();
		// During the first-time tutorial the multiplier tap is ignored and stays at 1x.
		host.Run("tap multiplier");
		string screen = host.Run("show");

		Assert.Contains("mainCashLabel: $3.00", screen);
		// A new game's cash equals exactly the first machine's starting price ($3.00).
		Assert.Equal(Machine(1).StartingPrice, Game.CurrentCashTotal);
		Assert.Contains("buyMultiplierLabel: 1x", screen);
	}

	[Fact]
	public void BuyingTheFirstMachineSpendsItsPriceAndAdvancesTheFte()
	{
		GameHost host = GameHost.Start();
		host.Run("tap buy 1");
		string screen = host.Run("show");

		Assert.Contains("mainCashLabel: $0.00", screen);
		Assert.Contains("#1 Machine: Slot Machine x1, pays $1.00", screen);
		Assert.Contains("Now tap buy to add one more machine.", screen);
	}

	[Fact]
	public void ABoughtMachinePaysItsValueAtTheEndOfEachCycle()
	{
		GameHost host = GameHost.Start();
		host.Run("tap buy 1");

		// The first $1 payout lands between 0.9 s and 1.5 s after buying, and the second by 2.5 s.
		host.Run("wait 0.9");
		Assert.Equal(0, Game.CurrentCashLerpTotal);
		host.Run("wait 0.6");
		Assert.Equal(1, Game.CurrentCashLerpTotal, 9);
		host.Run("wait 1");
		Assert.Equal(2, Game.CurrentCashLerpTotal, 9);
		Assert.DoesNotContain("mainCashLabel: $0.00", host.Run("show"));
	}

	[Fact]
	public void BuyingMoreAt1x10xAnd50xAddsThatManyForTheShownPrice()
	{
		GameHost host = StartPastTheFte(5000);
		double count = Machine(1).CurrentCount;

		foreach (int multiplier in new[] { 1, 10, 50 })
		{
			// Each round taps the multiplier once more (1x to 10x to 50x) and checks that the
			// shown price label equals the cash the tap really spent.
			if (multiplier > 1) host.Run("tap multiplier");
			Assert.Contains("Buy " + multiplier + "x for ", host.Run("show"));
			string shown = Machine(1).purchasedPriceLabel.text;
			double cash = Game.CurrentCashLerpTotal, earned = Game.LifeTimeEarnings;

			host.Run("tap more 1");

			Assert.Equal(count += multiplier, Machine(1).CurrentCount);
			Assert.Equal(shown, ClickerHelpers.PrettyPrintCash(cash - Game.CurrentCashLerpTotal + Game.LifeTimeEarnings - earned));
		}
	}

	[Fact]
	public void AMachineLevelsUpAtTwentyFiveUnitsDoublingItsSpeedAndShowingAStar()
	{
		GameHost host = StartPastTheFte(1000);
		host.Run("tap multiplier");
		host.Run("tap more 1");
		host.Run("tap more 1");
		// Two 10x taps on top of the two units that are already owned make 22, which earn 22 per
		// second at level 0.
		Assert.Equal(22, Machine(1).CurrentCount);
		Assert.Contains("level 0 (0 stars)", host.Run("show"));
		Assert.Equal(22, Machine(1).ValuePerSecond, 9);

		// A third 10x tap makes 32, passing 25, so level 1 doubles the speed: 32 × 2 = 64 per
		// second.
		host.Run("tap more 1");
		host.Run("wait 0.2");

		Assert.Contains("Slot Machine x32, pays (level up!), level 1 (1 stars)", MachineLines(host.Run("show")));
		Assert.Equal(64, Machine(1).ValuePerSecond, 9);
	}

	[Fact]
	public void BuyingAProfitUpgradeDoublesTheMachinesPayout()
	{
		GameHost host = StartPastTheFte(300000);
		host.Run("tap buy 2");
		host.Run("tap upgrades");
		Assert.Contains("Upg_Machine_Profit: Loose Slots | Slot machine profit +100% | $250 [can buy]", host.Run("show"));
		Assert.Equal("$2.00", Machine(1).purchasedValueLabel.text);

		// The $250 upgrade adds 100%, so the $2.00 payout becomes $4.00. A bought upgrade leaves
		// the list and the next one shows.
		host.Run("tap Upg_Machine_Profit");
		host.Run("wait 1");

		Assert.Equal("$4.00", Machine(1).purchasedValueLabel.text);
		string screen = host.Run("show");
		Assert.Contains("Upg_Blackjack_Profit", screen);
		Assert.DoesNotContain("Upg_Machine_Profit", screen);
	}

	[Fact]
	public void QuittingAndStartingAgainGivesBackTheSameGame()
	{
		GameHost host = StartPastTheFte(100);
		host.Run("tap buy 2");
		host.Run("wait 0.5");
		string machines = MachineLines(host.Run("show"));
		double cash = Game.CurrentCashLerpTotal, earned = Game.LifeTimeEarnings;
		host.Run("quit");

		GameHost again = GameHost.Start();

		Assert.Equal(machines, MachineLines(again.Run("show")));
		// Cash and earnings may rise by up to 5 between quit and reload, but never fall.
		Assert.InRange(Game.CurrentCashLerpTotal, cash, cash + 5);
		Assert.InRange(Game.LifeTimeEarnings, earned, earned + 5);
		Assert.NotEqual(ClickerConstants.TutorialType.FTE, TutorialManager.Instance.CurrentTutorial?.TutType);
	}

	[Fact]
	public void AfterAnHourAwayTheWelcomeBackShowsWhatTheMachinesEarned()
	{
		GameHost host = StartPastTheFte(5);
		host.Run("quit");
		double cash = Game.CurrentCashLerpTotal;
		MoveSaveTimeBack(3600);

		GameHost again = GameHost.Start();
		string screen = again.Run("show");

		Assert.Contains("offlineTimeLabel: You were offline for 1 hours 0 minutes and earned", screen);
		// Two units at $1 a second over 3600 s earn 7200; the label and the range allow a few
		// seconds more.
		Assert.Matches(@"earnedAmountLabel: \$7,20\d\.\d\d", screen);
		Assert.InRange(Game.CurrentCashLerpTotal - cash, 7200, 7210);
		// Closing removes the WelcomeBack screen.
		again.Run("tap close");
		Assert.DoesNotContain("WelcomeBack", again.Run("show"));
	}
	#endregion

	#region Rules
	[Theory]
	[InlineData(1)]
	[InlineData(10)]
	[InlineData(50)]
	public void EachUnitCostsTheStartingPriceTimesInflationToThePowerOfTheUnitsBefore(int multiplier)
	{
		GameHost host = StartPastTheFte(1e9);
		while (Game.PurchaseMulitplier != multiplier) host.Run("tap multiplier");
		// Unit k of machine 2 costs 42 × 1.15^k, so buying count units from unit from sums 42 ×
		// 1.15^from up to 42 × 1.15^(from+count−1); for example, buying 1 unit from 0 costs 42.
		Func<int, int, double> cost = (from, count) => Enumerable.Range(from, count).Sum(k => 42 * Math.Pow(1.15, k));

		foreach (string tap in new[] { "tap buy 2", "tap more 2" })
		{
			double cash = Game.CurrentCashLerpTotal, earned = Game.LifeTimeEarnings, before = Machine(2).CurrentCount;
			host.Run(tap);
			double spent = cash - Game.CurrentCashLerpTotal + Game.LifeTimeEarnings - earned;
			Assert.Equal(before + multiplier, Machine(2).CurrentCount);
			// Checks that the ratio of spent to expected cost is 1 to six decimal places, whatever
			// the size of the price.
			Assert.Equal(1, spent / cost((int)before, multiplier), 6);
		}
	}

	[Fact]
	public void ABuyTheShownCashCannotCoverChangesNothing()
	{
		GameHost host = StartPastTheFte(0);
		double cash = Game.CurrentCashTotal;

		host.Run("tap more 1");

		// With no cash the tap buys nothing: the count stays 1 and cash is unchanged.
		Assert.Equal(1, Machine(1).CurrentCount);
		Assert.Equal(cash, Game.CurrentCashTotal, 9);
	}

	[Theory]
	[InlineData("en-US", "$5,000")]
	[InlineData("de-DE", "$5.000")]
	public void UpgradePricesDropOnlyTheCulturesZeroDecimals(string locale, string shown)
	{
		// The default locale is restored in finally, so a failing test does not change the locale
		// for later tests.
		string before = LocalizationManager.Instance.DefaultLocalization;
		LocalizationManager.Instance.DefaultLocalization = locale;
		try
		{
			GameHost host = StartPastTheFte(300000);
			host.Run("tap buy 2");
			host.Run("tap upgrades");

			// Only the decimals are dropped: the grouping separator still follows the culture, so
			// $5,000 in en-US and $5.000 in de-DE.
			Assert.Contains("Upg_Blackjack_Profit: Shoe Shuffler | Blackjack profit +100% | " + shown + " [can buy]", host.Run("show"));
		}
		finally
		{
			LocalizationManager.Instance.DefaultLocalization = before;
		}
	}

	[Theory]
	[InlineData(ClickerConstants.UpgradeType.Speed, 1, 2, 3, 5, 30, 5)]
	[InlineData(ClickerConstants.UpgradeType.Profit, 0, 100, 50, 25, 175, 25)]
	[InlineData(ClickerConstants.UpgradeType.Game, 0, 10, 5, 1, 16, 1)]
	public void SpeedUpgradesMultiplyFromOneWhileGameAndProfitUpgradesAddFromZero(ClickerConstants.UpgradeType type, double none, double first, double second, double all, double machine, double other)
	{
		GameHost.Start();
		LevelUpObjectManager manager = LevelUpObjectManager.Instance;
		// Speed starts at 1 and multiplies: 2 × 3 × 5 = 30 for machines, while Blackjack only gets
		// the All upgrade, 5. Profit and Game start at 0 and add: 100 + 50 + 25 = 175 and 10 + 5 +
		// 1 = 16, and Blackjack gets 25 and 1.
		Assert.Equal(none, manager.GetMultiplierForTypes(ClickerConstants.TopicType.Machine, type));

		manager.AddUpgrade(ClickerConstants.TopicType.Machine, type, first);
		manager.AddUpgrade(ClickerConstants.TopicType.Machine, type, second);
		manager.AddUpgrade(ClickerConstants.TopicType.All, type, all);

		Assert.Equal(machine, manager.GetMultiplierForTypes(ClickerConstants.TopicType.Machine, type));
		Assert.Equal(other, manager.GetMultiplierForTypes(ClickerConstants.TopicType.Blackjack, type));
	}

	[Theory]
	[InlineData(24, 0, "")]
	[InlineData(25, 0, "1")]
	[InlineData(100, 0, "1,2,3")]
	[InlineData(100, 2, "3")]
	[InlineData(199, 3, "")]
	public void GetGameLevelAnswersTheLevelsNewlyReached(int count, int current, string expected)
	{
		GameHost.Start();
		// Only levels above the current one are returned: 24 units give none, 25 give level 1, 100
		// from level 0 give 1 to 3, 100 from level 2 give just 3, and 199 from level 3 give none.
		List<GameLevel> levels = LevelUpObjectManager.Instance.GetGameLevel(count, new GameLevel { level = current });
		Assert.Equal(expected, string.Join(",", levels.Select(level => level.level)));
	}

	[Theory]
	[InlineData(0, "0")]
	[InlineData(49, "0,1")]
	[InlineData(2500, "0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18")]
	public void GetAllGameLevelsAnswersEveryLevelReachedFromLevelZero(int count, string expected)
	{
		GameHost.Start();
		// The list always begins with level 0: 49 units reach level 1, and 2500 units reach level
		// 18.
		Assert.Equal(expected, string.Join(",", LevelUpObjectManager.Instance.GetAllGameLevels(count).Select(level => level.level)));
	}

	[Fact]
	public void ABuyPastTwoThresholdsAppliesBothLevels()
	{
		GameHost host = StartPastTheFte(5000);
		host.Run("tap multiplier");
		host.Run("tap multiplier");

		// One 50x tap takes two units to 52, past both 25 and 50, so both levels apply: 52 × 2 × 2
		// = 208 per second, with two stars.
		host.Run("tap more 1");
		host.Run("wait 0.5");

		Assert.Equal(2, Machine(1).CurrentGameLevel.level);
		Assert.Equal(52 * 4, Machine(1).ValuePerSecond, 9);
		Assert.Equal(2, Machine(1).stars.Count(star => star.gameObject.activeSelf));
	}

	[Fact]
	public void TheSaveKeepsLevelsAndUpgradesWithoutApplyingThemTwice()
	{
		GameHost host = StartPastTheFte(300000);
		host.Run("tap multiplier");
		host.Run("tap more 1");
		host.Run("tap more 1");
		host.Run("tap more 1");
		host.Run("tap upgrades");
		host.Run("tap Upg_Machine_Speed");
		host.Run("wait 1");
		// 32 units at level 1 (×2) with the speed upgrade (×2) earn 128 per second, and they must
		// earn the same after reload, not 256.
		Assert.Equal(32 * 2 * 2, Machine(1).ValuePerSecond, 9);
		host.Run("quit");

		GameHost again = GameHost.Start();

		Assert.Equal(1, Machine(1).CurrentGameLevel.level);
		Assert.Equal(32 * 2 * 2, Machine(1).ValuePerSecond, 9);
		// The saved speed multiplier is 2, from the upgrade alone, so loading does not add it
		// again.
		Assert.Equal(2, LevelUpObjectManager.Instance.GetMultiplierForTypes(ClickerConstants.TopicType.Machine, ClickerConstants.UpgradeType.Speed));
		again.Run("tap upgrades");
		string screen = again.Run("show");
		Assert.Contains("Upg_Machine_Profit", screen);
		Assert.DoesNotContain("Upg_Machine_Speed", screen);
	}

	[Fact]
	public void ALevelsProfitBonusIsAppliedAgainWhenTheSaveIsLoaded()
	{
		GameHost host = StartPastTheFte(5000);
		GameLevel first = LevelUpObjectManager.Instance.GetAllGameLevels(25)[1];
		// The level object from GetAllGameLevels is edited in place to a ×3 profit bonus, and the
		// buy below is expected to pick it up.
		first.bonus = 3;
		first.type = ClickerConstants.UpgradeType.Profit;
		host.Run("tap multiplier");
		host.Run("tap multiplier");
		host.Run("tap more 1");
		host.Run("wait 0.5");
		double perSecond = Machine(1).ValuePerSecond;
		Assert.Equal(52 * 3 * 4, perSecond, 9);

		var save = new Dictionary<string, object>();
		Machine(1).ToDictionary(save);
		// The machine is reset, then reloaded from its own entry, keyed by ObjectId, so the value
		// per second must come back through the saved level.
		Machine(1).ResetData();
		Machine(1).FromDictionary((Dictionary<string, object>)save[Machine(1).ObjectId]);

		Assert.Equal(perSecond, Machine(1).ValuePerSecond, 9);
	}

	[Theory]
	[InlineData(ClickerConstants.UpgradeType.Profit)]
	[InlineData(ClickerConstants.UpgradeType.Speed)]
	public void ADowngradeByTwoHalvesWhatAMachineEarnsPerSecond(ClickerConstants.UpgradeType type)
	{
		StartPastTheFte(0);
		double perSecond = Machine(1).ValuePerSecond;

		// A downgrade by 2 halves the value per second, whether it is applied to profit or to
		// speed.
		Machine(1).DowngradeTopic(type, 2);

		Assert.Equal(perSecond / 2, Machine(1).ValuePerSecond, 9);
	}

	[Fact]
	public void OfflineEarningsCountWholeCyclesUnlessTheRemainderIsAsked()
	{
		GameHost host = StartPastTheFte(100);
		host.Run("tap buy 2");

		// Over 2.5 s machine 1 (two units, 1 s cycle) completes 2 cycles, paying 2 each, and
		// machine 2 (2 s cycle) completes 1, paying 20: 4 + 20 = 24. Counting the remainder gives
		// 2.5 × 2 + 1.25 × 20 = 30.
		Assert.Equal(2 * 2 + 1 * 20, Game.EarningsInTimePeriod(2.5), 9);
		Assert.Equal(2.5 * 2 + 1.25 * 20, Game.EarningsInTimePeriod(2.5, true), 9);
	}

	[Fact]
	public void AShortAbsencePaysWithoutTheWelcomeBack()
	{
		GameHost host = StartPastTheFte(5);
		host.Run("quit");
		double cash = Game.CurrentCashLerpTotal;
		MoveSaveTimeBack(120);

		GameHost again = GameHost.Start();

		Assert.DoesNotContain("WelcomeBack", again.Run("show"));
		// Two minutes away at $2 a second pays 240 without the WelcomeBack screen; the range
		// allows a few seconds more.
		Assert.InRange(Game.CurrentCashLerpTotal - cash, 240, 245);
	}
	#endregion
}
