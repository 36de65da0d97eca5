/*
 * Exercises the PCubed login flows against a server whose state lives in the test's data folder
 * and is read back through PCubedServer.Load(). Most tests start the game with the "pcubed"
 * argument, tap the login button and read the screen, while the machine tests drive a
 * ServerTaskMachine directly. Steps turns the engine's log into a compact trace such as "Auth+
 * Login-", so each test drains the log before the run it wants traced. Tests that start the game
 * twice in one folder check what carries over between starts: the stored token and the user.
 */
using System.Collections.Generic;
using System.Linq;
using MelriLor.Core.Storage;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.PCubed.Tasks;
using Stubs;
using UnityEngine;
using Xunit;

public class PCubedTests : GameTest
{
	/// <summary>
	/// Taps the login button and waits one second of game time so the login can finish before the
	/// screen is dumped.
	/// </summary>
	static string LogIn(GameHost host)
	{
		host.Run("tap Login to PCubed");
		host.Run("wait 1");
		return host.Run("show");
	}

	static UserService Users
	{
		get { return CoreObjectManager.ServiceManager.GetService<UserService>(); }
	}

	/// <summary>The machine's steps logged since the last call, e.g. "Auth+ Login-".</summary>
	static string Steps()
	{
		// Keeps only machine lines and builds each token from the second word, minus its first
		// four characters and "Task". For example, "ServerTaskMachine: UserAuthTask succeeded"
		// becomes "AuthTask", then "Auth+". Any line not ending in "succeeded" counts as "-".
		return string.Join(" ", Engine.TakeLog().Where(l => l.StartsWith("ServerTaskMachine: "))
			.Select(l => l.Split(' ')[1].Substring(4).Replace("Task", "") + (l.EndsWith("succeeded") ? "+" : "-")));
	}

	static string RunMachine(ServerTaskMachine machine, Dictionary<string, object> data)
	{
		// Drains earlier log lines so the trace holds only this machine's steps.
		Engine.TakeLog();
		machine.Begin(null, data, true);
		// Gives up after 50 frames; a machine still undetermined then returns its partial trace,
		// and the caller's result assertion fails.
		for (int i = 0; i < 50 && machine.TaskResult == ServerTaskMachine.Result.Undetermined; i++)
			Engine.Frame();
		return Steps();
	}

	[Fact]
	public void LoginShowsTheConnectionAndTheNewUsersId()
	{
		GameHost host = GameHost.Start("pcubed");

		string screen = LogIn(host);

		Assert.Contains("Connected to PCubed: Yes", screen);
		// Single() also asserts that the server holds exactly one user after the first login.
		Assert.Contains("Current User ID: " + PCubedServer.Load().Users.Single().PCubedID, screen);
	}

	[Fact]
	public void NextStartLogsTheSameUserIn()
	{
		LogIn(GameHost.Start("pcubed"));
		string firstId = Users.CurrentUser.PCubedID;

		string screen = LogIn(GameHost.Start("pcubed"));

		Assert.Contains("Current User ID: " + firstId, screen);
		// The second start logs the stored user back in instead of registering another.
		Assert.Single(PCubedServer.Load().Users);
	}

	[Fact]
	public void StoredTokenTheServerRejectsIsRenewedForTheSameUser()
	{
		LogIn(GameHost.Start("pcubed"));
		string firstId = Users.CurrentUser.PCubedID;
		// Overwrites the stored token under the key the next start reads, with a value the server
		// rejects.
		KeyValueStorage.SetValue("PCUB_user_auth_token", "stale");

		GameHost host = GameHost.Start("pcubed");
		host.Run("tap Login to PCubed");
		host.Run("wait 1");

		// Auto-login is refused, the failure check sees a rejected token and succeeds, and the
		// machine then re-authenticates and logs in.
		Assert.Equal("GetUserForAutoLogin+ Login- LoginCheckTokenFailure+ Auth+ Login+", Steps());
		Assert.Equal(firstId, Users.CurrentUser.PCubedID);
		// The renewed token is written back under the same key.
		Assert.Equal(Users.CurrentUser.PrimaryAuthService.Token, KeyValueStorage.GetValue("PCUB_user_auth_token", null));
	}

	[Fact]
	public void RegisterForPushNotesGivesTheServerThisDevicesTokenWithTheUser()
	{
		GameHost host = GameHost.Start("pcubed");
		LogIn(host);

		host.Run("tap Register for Push Notes");
		host.Run("wait 0.1");

		// The server maps this device's push token to the id of the logged-in user.
		Assert.Equal(Users.CurrentUser.PCubedID, PCubedServer.Load().PushTokens[PushService.GetToken()]);
	}

	[Fact]
	public void ServerMinimumAboveTheAppVersionShowsTheUpgradeDialogWhoseButtonOpensTheLink()
	{
		// A static server setting shared by every test, so the finally block restores it for later
		// tests.
		string minimum = PCubedServer.MinimumAppVersion;
		PCubedServer.MinimumAppVersion = "1.1";
		try
		{
			GameHost host = GameHost.Start("pcubed");
			string screen = host.Run("show");
			var handler = (TIRForcedUpgradeHandler)CoreObjectManager.ForceUpgradeHandler;

			Assert.Contains("Connected to PCubed: No", screen);
			Assert.Contains("titleLabel: " + handler.Title, screen);
			Assert.Contains("messageLabel: " + handler.Body, screen);
			Assert.Contains("okButtonLabel: " + handler.Button, screen);

			host.Run("tap " + handler.Button);

			Assert.Equal(new[] { TIRForcedUpgradeHandler.ForceUpgradeLink }, Application.OpenedURLs);
			Assert.DoesNotContain("[dialogScreen]", host.Run("show"));

			host.Run("tap Login to PCubed");
			host.Run("wait 6");
			// Once the upgrade dialog has been shown, the login tap starts no machine, even after
			// six seconds.
			Assert.DoesNotContain("ServerTaskMachine", host.Run("show"));
		}
		finally
		{
			PCubedServer.MinimumAppVersion = minimum;
		}
	}

	/// <summary>
	/// The check task's outcome picks the next task only when a link exists; without one the
	/// machine ends on the check, and the result follows that outcome. The "no_user" error makes
	/// the check fail.
	/// </summary>
	[Theory]
	[InlineData(true, true, "LoginCheckTokenFailure+ LoginCheckTokenFailure+", ServerTaskMachine.Result.Completed)]
	[InlineData(false, true, "LoginCheckTokenFailure- GetUserForAutoLogin+", ServerTaskMachine.Result.Completed)]
	[InlineData(true, false, "LoginCheckTokenFailure+", ServerTaskMachine.Result.Completed)]
	[InlineData(false, false, "LoginCheckTokenFailure-", ServerTaskMachine.Result.Failed)]
	public void MachineGoesOnByTheOutcomesLinkAndEndsWhereThereIsNone(bool tokenRejected, bool linked, string steps, ServerTaskMachine.Result result)
	{
		var check = new UserLoginCheckTokenFailureTask();
		var onSuccess = new UserLoginCheckTokenFailureTask();
		var onFailure = new UserGetUserForAutoLoginTask();
		var machine = new ServerTaskMachine();
		machine.AddServerTasks(new ServerTask[] { check, onSuccess, onFailure });
		if (linked)
			machine.LinkServerTask(check, onSuccess, onFailure);
		ServerTaskMachine ended = null;
		Engine.TakeLog();

		// No frames are run, so the whole machine, callback included, finishes inside Begin; the
		// callback receives the machine itself.
		machine.Begin(m => ended = m, new Dictionary<string, object> { { "error", tokenRejected ? PCubedServer.TokenRejected : "no_user" } }, true);

		Assert.Equal(steps, Steps());
		Assert.Equal(result, machine.TaskResult);
		Assert.Same(machine, ended);
	}

	[Theory]
	[InlineData("AutoLogin", "fresh", "GetUserForAutoLogin+ Login+", ServerTaskMachine.Result.Completed)]
	[InlineData("AutoLogin", "stored google token rejected", "GetUserForAutoLogin+ Login- LoginCheckTokenFailure+ Auth+ Login-", ServerTaskMachine.Result.Failed)]
	[InlineData("AutoLogin", "stored google user unknown", "GetUserForAutoLogin+ Login- LoginCheckTokenFailure-", ServerTaskMachine.Result.Failed)]
	[InlineData("AutoLoginNoReAuth", "stored anonymous token rejected", "GetUserForAutoLogin+ Login-", ServerTaskMachine.Result.Failed)]
	[InlineData("Upgrade", "anonymous logged in", "IsAnonymousUserLoggedIn+ Auth+ UpgradeUser+", ServerTaskMachine.Result.Completed)]
	[InlineData("Upgrade", "fresh", "IsAnonymousUserLoggedIn-", ServerTaskMachine.Result.Failed)]
	[InlineData("Attach", "anonymous logged in", "Auth+ AttachService+", ServerTaskMachine.Result.Completed)]
	[InlineData("Attach", "fresh", "Auth+ AttachService-", ServerTaskMachine.Result.Failed)]
	[InlineData("SimpleLogin", "google user exists", "Auth+ Login+", ServerTaskMachine.Result.Completed)]
	[InlineData("SignInWith", "google user exists", "Auth+ Login+", ServerTaskMachine.Result.Completed)]
	[InlineData("SignInWith", "anonymous logged in", "Auth+ Login- IsAnonymousUserLoggedIn+ UpgradeUser+", ServerTaskMachine.Result.Completed)]
	[InlineData("SignInWith", "fresh", "Auth+ Login- IsAnonymousUserLoggedIn- LoginCreateAuthenticatedUser+ Login+", ServerTaskMachine.Result.Completed)]
	public void FactoryFlowEndsAsItsLinksSay(string flow, string given, string steps, ServerTaskMachine.Result result)
	{
		// Starts the game so the services the tasks use exist.
		GameHost.Start("pcubed");
		var data = new Dictionary<string, object> { { "service", "google" } };
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		switch (given)
		{
			// Each "given" state is set up either by running another flow first, or by replacing
			// the data with a stored user that the flow starts from.
			case "anonymous logged in": RunMachine(UserLoginTaskMachineFactory.CreateAutoLogin(), null); break;
			case "google user exists": RunMachine(UserLoginTaskMachineFactory.CreateSignInWith(), new Dictionary<string, object> { { "service", "google" } }); break;
			case "stored google token rejected": data = new Dictionary<string, object> { { "user", new User("google", deviceId, "stale") } }; break;
			case "stored google user unknown": data = new Dictionary<string, object> { { "user", UserAuthTask.SignIn("google") } }; break;
			case "stored anonymous token rejected": data = new Dictionary<string, object> { { "user", new User(UserAuthService.Anonymous, deviceId, "stale") } }; break;
		}
		// Finds the static, parameterless factory method by name; for example, "SignInWith" calls
		// CreateSignInWith.
		ServerTaskMachine machine = (ServerTaskMachine)typeof(UserLoginTaskMachineFactory).GetMethod("Create" + flow).Invoke(null, null);

		Assert.Equal(steps, RunMachine(machine, data));
		Assert.Equal(result, machine.TaskResult);
	}
}
