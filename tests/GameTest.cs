using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Gives each test its own empty data folder (saves, PlayerPrefs, stand-in servers) and a clean engine.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
	}

	/// <summary>Starts a new game, gives it cash and plays the FTE: buy the slot machine, then one more.</summary>
	protected static GameHost StartPastTheFte(double cash)
	{
		GameHost host = GameHost.Start();
		host.Run("tap buy 1");
		ClickerGameController.Instance.AddCash(cash, false);
		host.Run("tap more 1");
		return host;
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(DataDir, true);
	}
}
