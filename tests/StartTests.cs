/*
 * Checks that a new game opens on the first-time tutorial, with the slot machine offered for
 * $3.00.
 */
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void NewGameShowsTheFirstTimeTutorialAndTheFirstMachine()
	{
		GameHost host = GameHost.Start();
		string screen = host.Run("show");

		Assert.Equal(ClickerConstants.TutorialType.FTE, TutorialManager.Instance.CurrentTutorial.TutType);
		Assert.Contains("Tap the slot machine to buy it.", screen);
		Assert.Contains("#1 Machine: Slot Machine, buy for $3.00 [can buy]", screen);
	}
}
