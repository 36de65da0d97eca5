/*
 * Drives the ad boost feature through the game host's text commands (tap, wait, show) and checks
 * the screen dump, the wheel spin, the boost countdown, saving and the advertising test scene. The
 * job tests play whole flows from a started game. The rule tests call SpinWheelData and
 * AdBoostManager directly with fixed numbers. Most wheel tests start from OpenAdBoost, which adds
 * cash before its taps because the wheel only unlocks once three machines are bought. A video is
 * only ready after about a second of waiting, so the tests wait before tapping watch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriLor.Advertising;
using UnityEngine;
using Xunit;

public class AdBoostTests : GameTest
{
	/// <summary>Three machines bought (which unlocks the wheel), its hint read and the ad boost screen open.</summary>
	static GameHost OpenAdBoost()
	{
		// Each command must answer an empty string, so setup fails at the exact tap that went
		// wrong. The 2.5-second wait lets the wheel's hint accept the tutorial tap.
		GameHost host = GameHost.Start();
		ClickerGameController.Instance.AddCash(1000, false);
		foreach (string tap in new[] { "tap buy 1", "tap more 1", "tap buy 2", "tap buy 3", "wait 2.5", "tap tutorial", "tap adboost" })
			Assert.Equal("", host.Run(tap));
		return host;
	}

	#region Jobs
	[Fact]
	public void WatchingAVideoSpinsTheWheelAndItsPrizeMultipliesEveryPayout()
	{
		GameHost host = OpenAdBoost();
		// Blackjack pays $20.00 at 1x here; after the 4x prize the same line must read $80.00 (20
		// × 4).
		Assert.Contains("#2 Blackjack: Blackjack x1, pays $20.00", host.Run("show"));
		// The one-second wait lets a video get cached; the "No Videos" test shows a tap without it
		// is refused.
		host.Run("wait 1");
		host.Run("tap watch");
		host.Run("wait 3");
		Assert.Contains("log: AdNetwork: video finished, user awarded", host.Run("show"));
		// Eight seconds in, the video has finished but the wheel is still turning, so the
		// multiplier is still 1; the prize lands only after the further 16 seconds.
		host.Run("wait 5");
		Assert.Equal(1, AdBoostManager.Instance.CurrentMultiplier);

		host.Run("wait 16");
		string screen = host.Run("show");
		Assert.Contains("prizeLabel: 4x", screen);
		Assert.Contains("#2 Blackjack: Blackjack x1, pays $80.00", screen);
		Assert.Equal(1, ClickerAnalytics.Instance.WheelSpinCount);
		// ShowedAd is true while a video plays (see the "No Videos" test) and is expected back to
		// false once the prize is given.
		Assert.False(AdBoostManager.Instance.ShowedAd);
	}

	[Fact]
	public void TheBoostTimeCountsDownAndTheBoostEndsBackAtOneTimes()
	{
		GameHost host = GameHost.Start();
		host.Run("tap buy 1");
		// SetMultiplier starts a two-hour boost straight away: half a second later the label reads
		// 01:59:59 and the $1.00 machine pays $3.00.
		AdBoostManager.Instance.SetMultiplier(3);
		host.Run("wait 0.5");
		string screen = host.Run("show");
		Assert.Contains("adBoostTime: 01:59:59", screen);
		Assert.Contains("pays $3.00", screen);

		Engine.Step = 10f;
		// After the first hour the label reads 00:59:59; after the second the label is gone and
		// the payout falls back from $3.00 to $1.00.
		host.Run("wait 3600");
		Assert.Contains("adBoostTime: 00:59:59", host.Run("show"));
		host.Run("wait 3600");
		screen = host.Run("show");
		Assert.DoesNotContain("adBoostTime", screen);
		Assert.Contains("pays $1.00", screen);
		Assert.Equal(1, AdBoostManager.Instance.CurrentMultiplier);
	}

	[Fact]
	public void WatchingBeforeAVideoIsReadyTellsThePlayerAndCachesOne()
	{
		GameHost host = OpenAdBoost();
		// Tapping watch at once, before any video is cached, opens the "No Videos" dialog; the
		// second tap after the wait plays a video.
		host.Run("tap watch");
		Assert.Contains("titleLabel: No Videos", host.Run("show"));
		host.Run("tap ok");
		host.Run("wait 1");
		host.Run("tap watch");
		Assert.Contains("log: AdNetwork: video playing", host.Run("show"));
		Assert.True(AdBoostManager.Instance.ShowedAd);
	}

	[Fact]
	public void AdTestBannerIsGotShownHiddenAndDestroyed()
	{
		GameHost host = GameHost.Start("adtest");
		AdvertisingTest test = UnityEngine.Object.FindObjectOfType<AdvertisingTest>();
		// Show Banner before Get Banner is still accepted as a command.
		Assert.Equal("", host.Run("tap Show Banner"));
		host.Run("tap Get Banner");
		host.Run("wait 1");
		host.Run("tap Show Banner");
		string screen = host.Run("show");
		Assert.Contains("log: Advertising Test: Banner Height Changed: 50", screen);
		Assert.Contains("log: AdNetwork: banner showing at BottomCenter", screen);
		host.Run("tap Hide Banner");
		// Hiding keeps the banner object with state Hidden; only Destroy Banner clears
		// test.bannerAd to null.
		Assert.Equal(Banner.AdState.Hidden, test.bannerAd.State);
		host.Run("tap Destroy Banner");
		Assert.Contains("log: AdNetwork: banner destroyed", host.Run("show"));
		Assert.Null(test.bannerAd);
	}

	[Fact]
	public void AdTestInterstitialIsCachedShownAndFinished()
	{
		GameHost host = GameHost.Start("adtest");
		Assert.Equal("", host.Run("tap Show Interstitial"));
		host.Run("tap Cache Interstitial");
		host.Run("wait 1");
		host.Run("tap Show Interstitial");
		// The interstitial is Showing while it plays and becomes Invalid once it has finished
		// three seconds later.
		Assert.Equal(Interstitial.AdState.Showing, Advertising.GetInterstitial().State);
		host.Run("wait 3");
		Assert.Contains("log: Advertising Test: Interstitial Finished...", host.Run("show"));
		Assert.Equal(Interstitial.AdState.Invalid, Advertising.GetInterstitial().State);
	}

	[Fact]
	public void AdTestVideoWatchedToTheEndGrowsTheCurrencyByRewardValue()
	{
		GameHost host = GameHost.Start("adtest");
		host.Run("tap Cache Video");
		// This first Show Video comes straight after caching, before the wait; the currency only
		// grows after the second show plays to the end.
		host.Run("tap Show Video");
		host.Run("wait 1");
		host.Run("tap Show Video");
		Assert.Contains("Player Currency: 0", host.Run("show"));
		host.Run("wait 3");
		string screen = host.Run("show");
		Assert.Contains("log: FyberTest: awarding user...", screen);
		// The reward grows the currency from 0 to 10.
		Assert.Contains("Player Currency: 10", screen);
	}
	#endregion

	#region Rules
	/// <summary>
	/// A zone with min below max holds angles from min to max inclusive (40.5 and 60 in, 85.6 out).
	/// A zone with min above max wraps past 360, so 355.5 to 40.5 holds 359, 0 and 40.5 but not 41
	/// or 180.
	/// </summary>
	[Theory]
	[InlineData(40.5f, 85.5f, 60f, true)]
	[InlineData(40.5f, 85.5f, 40.5f, true)]
	[InlineData(40.5f, 85.5f, 85.6f, false)]
	[InlineData(355.5f, 40.5f, 359f, true)]
	[InlineData(355.5f, 40.5f, 0f, true)]
	[InlineData(355.5f, 40.5f, 40.5f, true)]
	[InlineData(355.5f, 40.5f, 41f, false)]
	[InlineData(355.5f, 40.5f, 180f, false)]
	public void WheelZoneHoldsItsAnglesAndAWrappingZoneHoldsThoseEitherSideOfZero(float min, float max, float angle, bool inZone)
	{
		Assert.Equal(inZone, new SpinWheelData { minAngle = min, maxAngle = max, value = 2 }.InZone(angle));
	}

	/// <summary>
	/// Without the 4x wheel a slot pays its value; with it every slot pays one more (3 pays 4, 4
	/// pays 5). The jingle follows the slot's value 4, not the amount paid: value 3 with the wheel
	/// pays 4 but stays silent.
	/// </summary>
	[Theory]
	[InlineData(2, false, 2, false)]
	[InlineData(4, false, 4, true)]
	[InlineData(3, true, 4, false)]
	[InlineData(4, true, 5, true)]
	public void The4xWheelAddsOneToEverySlotAndTheTopSlotPlaysTheJingle(int value, bool has4xWheel, int pays, bool jingle)
	{
		GameHost.Start();
		ClickerGameController.Instance.HasBought4xWheel = has4xWheel;
		SpinWheelData zone = new SpinWheelData { minAngle = 0, maxAngle = 45, value = value };
		Assert.Equal(pays, zone.GetRealValue());
		Assert.Equal(jingle, zone.ShouldPlayGingle());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ClosingTheScreenMidSpinAwardsTheZoneTheWheelSnapsToOrFourWithThe4xWheel(bool has4xWheel)
	{
		GameHost host = OpenAdBoost();
		ClickerGameController.Instance.HasBought4xWheel = has4xWheel;
		SpinWheel wheel = UnityEngine.Object.FindObjectOfType<SpinWheel>();
		host.Run("wait 1");
		host.Run("tap watch");
		host.Run("wait 5");
		// Closing the screen five seconds after tapping watch ends the spin early.
		host.Run("tap close");

		// Single requires exactly one zone to hold the wheel's final z angle.
		SpinWheelData zone = wheel.wheelData.Single(z => z.InZone(wheel.wheelTranform.localEulerAngles.z));
		// With the 4x wheel the award is 4 whatever zone the wheel stops on; either way a full
		// 7200-second boost starts.
		Assert.Equal(has4xWheel ? 4 : zone.value, AdBoostManager.Instance.CurrentMultiplier);
		Assert.InRange(AdBoostManager.Instance.BoostTimeRemaining, 7199, 7200);
	}

	[Fact]
	public void TheBoostAndTheFirstSpinAreKeptAcrossARestart()
	{
		GameHost host = GameHost.Start();
		host.Run("tap buy 1");
		AdBoostManager.Instance.HasSpunWheelOnce = true;
		AdBoostManager.Instance.SetMultiplier(3);
		host.Run("wait 10");
		// After a 10-second wait, quitting saves the multiplier, the time left and the first-spin
		// flag.
		host.Run("quit");

		host = GameHost.Start();
		Assert.Equal(3, AdBoostManager.Instance.CurrentMultiplier);
		// 7200 − 10 = 7190 is left at quit; the lower bound allows for time passing between quit
		// and the reload.
		Assert.InRange(AdBoostManager.Instance.BoostTimeRemaining, 7180, 7190.1);
		Assert.True(AdBoostManager.Instance.HasSpunWheelOnce);
		Assert.Contains("pays $3.00", host.Run("show"));
	}

	[Theory]
	[InlineData(60, 3, 3600)]
	[InlineData(180, 1, 0)]
	public void TimeAwayIsTakenOffTheSavedBoost(int minutesAway, int multiplier, double remaining)
	{
		GameHost.Start();
		// SaveTime is written in the round-trip "o" format, as the save itself stores it; the
		// multiplier and time are doubles.
		AdBoostManager.Instance.FromDictionary(new Dictionary<string, object>
		{
			{ "Multiplier", 3.0 },
			{ "BoostTimeRemaining", 7200.0 },
			{ "SaveTime", DateTime.UtcNow.AddMinutes(-minutesAway).ToString("o") }
		});
		// 60 minutes away takes 3600 s off 7200, leaving 3600 at 3x; 180 minutes (10800 s)
		// outlasts the boost, so it ends at 1x with 0 left. The range allows up to 5 seconds of
		// test run time.
		Assert.Equal(multiplier, AdBoostManager.Instance.CurrentMultiplier);
		Assert.InRange(AdBoostManager.Instance.BoostTimeRemaining, remaining - 5, remaining);
	}
	#endregion
}
