/*
 * Checks the game's outside-facing pieces: analytics events, built links, Android notification
 * scheduling, push registration, the rate prompt's pacing and key-value storage across restarts.
 * Tests drive the game with host commands and mostly read the "log:" lines of the screen dump.
 * StartPastTheHints prepares a game where every screen can be opened, Play runs commands in order
 * and CloseHints taps hints away as they come. Several tests start the game more than once in the
 * same data folder to check what persists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using MelriLor.Core;
using MelriLor.Core.Storage;
using Prime31;
using UnityEngine;
using Xunit;

public class SdkTests : GameTest
{
	// Ends the first-time hint, buys three machines with lifetime earnings past every bottom button's mark and
	// closes the hints that follow, so all screens can be opened.
	static GameHost StartPastTheHints()
	{
		GameHost host = GameHost.Start();
		// Half-second frames make the long waits in these tests cheaper to run.
		Engine.Step = 0.5f;
		ClickerGameController.Instance.AddCash(2e9, false);
		Play(host, "tap buy 1", "tap more 1", "tap buy 2", "tap buy 3");
		CloseHints(host);
		return host;
	}

	static void Play(GameHost host, params string[] commands)
	{
		foreach (string command in commands)
			host.Run(command);
	}

	// A hint takes the tap that closes it two seconds after it shows.
	static void CloseHints(GameHost host)
	{
		// Closes at most ten hints and stops as soon as none is showing.
		for (int i = 0; i < 10 && TutorialManager.Instance.CurrentTutorial != null; i++)
			Play(host, "wait 2", "tap tutorial");
	}

	[Fact]
	public void AnalyticsLogShowsUserInfoAtStartThenActiveMinutesLevelUpsPurchasesAndShareClaims()
	{
		GameHost host = StartPastTheHints();
		Play(host, "tap multiplier", "tap multiplier", "tap more 1");
		CloseHints(host);
		host.Run("tap right");
		CloseHints(host);
		// The two-minute wait yields active-minute events; the shares sale and the rate prompt's
		// "no" produce the share-claim events.
		Play(host, "tap buycasino", "tap perks", "tap sell", "tap yes", "tap no", "wait 120");

		List<string> events = host.Run("show").Split('\n').Where(l => l.StartsWith("log: Analytics: ")).ToList();
		// The first analytics event is always the user info sent at start.
		Assert.StartsWith("log: Analytics: UserInfo {OS=Android, ", events[0]);
		Assert.Contains(events, e => e.StartsWith("log: Analytics: ProgressMade {") && e.Contains("Progress Type=Machine Level, Progress Value=1,2}"));
		Assert.Contains(events, e => e.Contains("Progress Type=Casino, Progress Value=2}"));
		Assert.Contains(events, e => e.Contains("ov:Share Claim Count=1") && e.Contains("Progress Type=Share Claim"));
		Assert.Equal(2, events.Count(e => e.StartsWith("log: Analytics: ActiveMinute {")));
		Assert.Contains(events, e => e.StartsWith("log: Analytics: ActiveMinute {ov:Active Minute #=2,"));
	}

	[Fact]
	public void AnalyticsReadsItsStartTimeAfterTheDeviceChangesRegion()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			// Saves the start time under a German culture and then reads it under US English. The
			// 0–60 second range shows the stored instant was read back as a recent time.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			GameHost.Start().Run("quit");
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			GameHost.Start();

			Assert.InRange(ClickerAnalytics.Instance.GameRealTimeSeconds, 0, 60);
		}
		finally
		{
			// Restores the culture so later tests run under their default.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void YesOnTheRatePromptAfterASharesSaleOpensTheWebViewOnTheRatePage()
	{
		GameHost host = StartPastTheHints();
		Play(host, "tap perks", "tap sell", "tap yes");
		Assert.Contains("titleLabel: Having fun?", host.Run("show"));

		host.Run("tap yes");

		Assert.Contains("log: WebView: show " + Links.RateGame(), host.Run("show"));
	}

	[Fact]
	public void MoreGamesAndCustomerSupportLinksCarryTheAppAndEscapedDeviceValues()
	{
		Assert.Equal("http://mg.games.example/moregames/play?games=idlecasino", Links.MoreGames());

		string support = Links.CustomerSupport();
		// Device values with spaces must reach the link escaped.
		Assert.DoesNotContain(" ", support);
		var query = HttpUtility.ParseQueryString(new Uri(support).Query);
		Assert.Equal(SystemInfo.operatingSystem, query["osversion"]);
		Assert.Equal(SystemInfo.deviceModel, query["device"]);
		Assert.Equal(Application.systemLanguage.ToString(), query["locale"]);
		Assert.Equal("idlecasino", query["appname"]);
		// The timestamp is day-month-year with 24-hour time and must lie within two minutes of
		// now.
		DateTime sent = DateTime.ParseExact(query["datetime"], "dd-MM-yyyy HH:mm", null);
		Assert.InRange(DateTime.Now - sent, TimeSpan.Zero, TimeSpan.FromMinutes(2));
	}

	[Fact]
	public void ScheduledNotificationsReachTheTrayAndCancellingRemovesThem()
	{
		GameHost host = GameHost.Start();
		// Empties the tray so only this test's notifications are counted.
		ClickerNotifications.CancelAllNotifications();
		ClickerNotifications.ScheduleNotification("Casino", "Your games made cash", new Dictionary<string, string> { { "kind", "cash" } }, DateTime.Now.AddHours(1), 7);
		ClickerNotifications.ScheduleNotification("Casino", "Come back", new Dictionary<string, string>(), DateTime.Now.AddDays(1), 8, true);
		// Cancelling request code 7 must leave only code 8 scheduled.
		ClickerNotifications.CancelNotification(7);

		AndroidNotificationConfiguration left = Assert.Single(EtceteraAndroid.Scheduled);
		Assert.Equal(8, left.requestCode);
		Assert.False(left.isGroupSummary);
		string screen = host.Run("show");
		// One hour ahead is logged as 3600 seconds.
		Assert.Contains("log: Notification tray: scheduled #7 in 3600s: Casino - Your games made cash", screen);
		Assert.Contains("log: Notification tray: cancelled #7 (1 removed)", screen);

		ClickerNotifications.CancelAllNotifications();
		Assert.Empty(EtceteraAndroid.Scheduled);
	}

	[Fact]
	public void PausingSchedulesTheComeBackNotificationForADayLaterAndResumingCancelsIt()
	{
		GameHost host = GameHost.Start();
		host.Run("pause");

		AndroidNotificationConfiguration scheduled = Assert.Single(EtceteraAndroid.Scheduled);
		Assert.Equal("Your casino misses you!", scheduled.title);
		// A day is 86400 seconds; the ten-second slack covers the time spent between scheduling
		// and reading.
		Assert.InRange(scheduled.secondsFromNow, 86390, 86400);

		host.Run("resume");
		Assert.Empty(EtceteraAndroid.Scheduled);
	}

	[Fact]
	public void ClosingTheNotificationsHintRegistersForPush()
	{
		GameHost host = GameHost.Start();
		ClickerGameController.Instance.AddCash(10, false);
		host.Run("tap buy 1");
		host.Run("tap more 1");
		// Twelve seconds after the FTE purchases, the notifications hint is showing.
		host.Run("wait 12");
		Assert.Equal(ClickerConstants.TutorialType.Notifications, TutorialManager.Instance.CurrentTutorial.TutType);
		host.Run("show");

		host.Run("tap tutorial");

		// The log line records a successful push registration.
		Assert.Contains("): push  -> ok", host.Run("show"));
	}

	[Fact]
	public void RatePromptComesAfterGapsOf1_3_5_10_20CallsAcrossRestarts()
	{
		var prompts = new List<int>();
		GameHost host = null;
		// Restarts on calls 1, 5, 9 and so on, so the prompt's counters must persist across
		// starts. The expected prompts are 1, 4, 9, 19, 39 and 59: gaps of 3, 5, 10 and then 20,
		// repeated.
		for (int call = 1; call <= 59; call++)
		{
			if (call % 4 == 1)
				host = GameHost.Start();
			RateGamePopup.Instance.ShowRateGame();
			if (PopupDialog.Instance.IsDialogShowing())
			{
				prompts.Add(call);
				// Declining keeps the prompt coming back on its schedule.
				host.Run("tap no");
			}
		}
		Assert.Equal(new[] { 1, 4, 9, 19, 39, 59 }, prompts);
	}

	[Fact]
	public void RatePromptNeverComesAgainAfterYes()
	{
		GameHost host = GameHost.Start();
		RateGamePopup.Instance.ShowRateGame();
		host.Run("tap yes");

		// After "yes", a restart and twenty more calls show no dialog.
		GameHost.Start();
		for (int call = 0; call < 20; call++)
			RateGamePopup.Instance.ShowRateGame();

		Assert.False(PopupDialog.Instance.IsDialogShowing());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(7)]
	[InlineData("42")]
	public void StoredValuesComeBackAsTheTypeTheyWereSetWithAfterARestart(object value)
	{
		GameHost.Start();
		KeyValueStorage.SetValue("Kept", value);

		// A copy of the device's data in a new folder is read from disk, as by a new process.
		string device = Path.Combine(DataDir, "restarted");
		Directory.CreateDirectory(device);
		// Copies only the top-level files, which is where the saved values live.
		foreach (string file in Directory.GetFiles(DataDir))
			File.Copy(file, Path.Combine(device, Path.GetFileName(file)));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", device);
		GameHost.Start();

		object kept = KeyValueStorage.GetValue("Kept", null);
		// The type check makes sure 7 does not come back as another numeric type or a string, and
		// true does not come back as a number.
		Assert.IsType(value.GetType(), kept);
		Assert.Equal(value, kept);
	}
}
