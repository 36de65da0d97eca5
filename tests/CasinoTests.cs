/*
 * Pages through the six casinos by swipe and by arrow taps, buys and sells the second casino, and
 * checks where paging stops. The page header "[CasinoN of 6: name]" and the arrow sprite names
 * show which page is current; a grey arrow marks the end of the row. The waits of 1.5 to 2.5
 * seconds let a page move, or a hint's tap delay, run out before the screen is read.
 */
using UnityEngine;
using Xunit;

public class CasinoTests : GameTest
{
	/// <summary>Plays the first-time tutorial (buy the machine, then one more; it closes itself) and taps away the hint after it.</summary>
	static GameHost StartPastFirstTutorial()
	{
		// After the wait of 8 seconds the first-time tutorial has closed itself; the hint that
		// follows it is then tapped away.
		GameHost host = StartPastTheFte(4);
		host.Run("wait 8");
		TapHint(host);
		return host;
	}

	/// <summary>A hint takes taps two seconds after it shows, and covers the screen until tapped.</summary>
	static void TapHint(GameHost host)
	{
		host.Run("wait 2.5");
		host.Run("tap tutorial");
	}

	static Casino SecondCasino
	{
		// Index 1 is the second casino, Silver Strip.
		get { return CasinoManager.Instance.casinoControllers[1].Casino; }
	}

	[Fact]
	public void WithEnoughCashTheArrowTowardTheNextCasinoPulses()
	{
		GameHost host = StartPastFirstTutorial();
		// The newline right after ArrowRight proves "(pulsing)" is absent while cash is short.
		Assert.Contains("arrows: VegaJankyGreyArrowLeft / ArrowRight\n", host.Run("show"));

		// One million is the second casino's price, so the right arrow starts pulsing within 0.1
		// s.
		ClickerGameController.Instance.AddCash(1000000, false);
		host.Run("wait 0.1");

		Assert.Contains("arrows: VegaJankyGreyArrowLeft / ArrowRight (pulsing)", host.Run("show"));
	}

	[Fact]
	public void SwipesAndArrowButtonsPageBetweenCasinos()
	{
		GameHost host = StartPastFirstTutorial();

		host.Run("swipe left");
		host.Run("wait 2.5");
		string screen = host.Run("show");
		Assert.Contains("[Casino2 of 6: Silver Strip] arrows: ArrowLeft / ArrowRight", screen);
		Assert.Contains("locked: buy for $1.00 Million [too dear]", screen);
		Assert.Contains("Save up to buy this casino and its games.", screen);
		// The lock hint on the second page covers the screen, so it is tapped away before swiping
		// back.
		host.Run("tap tutorial");

		host.Run("swipe right");
		host.Run("wait 2");
		Assert.Contains("[Casino1 of 6: Lucky Start]", host.Run("show"));

		host.Run("tap right");
		host.Run("wait 2");
		Assert.Contains("[Casino2 of 6: Silver Strip]", host.Run("show"));
		host.Run("tap left");
		host.Run("wait 2");
		Assert.Contains("[Casino1 of 6: Lucky Start]", host.Run("show"));
	}

	[Fact]
	public void BuyingTheSecondCasinoOpensItsMachinesToBuy()
	{
		GameHost host = StartPastFirstTutorial();
		// 3,000,000 covers the casino (1,000,000) and Baccarat (1,600,000), a total of 2,600,000;
		// the tolerance of 50 absorbs small changes to cash between reads.
		ClickerGameController.Instance.AddCash(3000000, false);
		TapHint(host);
		host.Run("tap right");
		TapHint(host);
		double cash = ClickerGameController.Instance.CurrentCashTotal;

		host.Run("tap buycasino");
		Assert.True(SecondCasino.IsPurchased);
		Assert.Equal(cash - 1000000, ClickerGameController.Instance.CurrentCashTotal, 50.0);
		string screen = host.Run("show");
		Assert.Contains("#6 Baccarat: Baccarat, buy for $1.60 Million [can buy]", screen);
		Assert.Contains("Progress Type=Casino, Progress Value=2", screen);

		host.Run("tap buy 6");
		screen = host.Run("show");
		Assert.Contains("#6 Baccarat: Baccarat x1", screen);
		Assert.DoesNotContain("locked:", screen);
		Assert.Equal(cash - 2600000, ClickerGameController.Instance.CurrentCashTotal, 50.0);
	}

	[Fact]
	public void ABoughtCasinoIsStillBoughtAfterARestart()
	{
		GameHost host = StartPastFirstTutorial();
		ClickerGameController.Instance.AddCash(1000000, false);
		TapHint(host);
		host.Run("tap right");
		TapHint(host);
		host.Run("tap buycasino");
		// Quits right after buying, so the restart must load the purchase from the save.
		host.Run("quit");

		host = GameHost.Start();
		host.Run("tap right");
		host.Run("wait 1.5");

		Assert.True(SecondCasino.IsPurchased);
		string screen = host.Run("show");
		Assert.Contains("[Casino2 of 6: Silver Strip]", screen);
		// The bought casino's machine is not yet bought after the restart.
		Assert.Contains("#6 Baccarat: Baccarat, buy for", screen);
	}

	[Fact]
	public void SellingSharesLocksTheBoughtCasinoAgainAndPagesBackToTheFirst()
	{
		GameHost host = StartPastFirstTutorial();
		ClickerGameController.Instance.AddCash(200000000, false);
		TapHint(host);
		host.Run("tap right");
		TapHint(host);
		host.Run("tap buycasino");
		Assert.True(SecondCasino.IsPurchased);
		TapHint(host);

		// Sells through perks, then confirms with yes.
		host.Run("tap perks");
		host.Run("tap sell");
		host.Run("tap yes");

		Assert.False(SecondCasino.IsPurchased);
		Assert.True(CasinoManager.Instance.casinoControllers[0].Casino.IsPurchased);
		Assert.Contains("[Casino1 of 6: Lucky Start] arrows: VegaJankyGreyArrowLeft / ArrowRight\n", host.Run("show"));
		CasinoUISelector selector = Object.FindObjectOfType<CasinoUISelector>();
		// The first casino's background is fully shown (alpha 1) and the second's is hidden (alpha
		// 0), so the view is back on page one.
		Assert.Equal(1, selector.backgrounds[0].alpha);
		Assert.Equal(0, selector.backgrounds[1].alpha);
	}

	[Fact]
	public void ACasinoDearerThanTheCashStaysLocked()
	{
		GameHost host = StartPastFirstTutorial();
		// 990,000 is just short of the 1,000,000 price.
		ClickerGameController.Instance.AddCash(990000, false);
		TapHint(host);
		double cash = ClickerGameController.Instance.CurrentCashTotal;
		host.Run("tap right");
		host.Run("wait 1.5");

		host.Run("tap buycasino");

		Assert.False(SecondCasino.IsPurchased);
		Assert.Equal(cash, ClickerGameController.Instance.CurrentCashTotal, 50.0);
		Assert.Contains("locked: buy for $1.00 Million [too dear]", host.Run("show"));
	}

	[Fact]
	public void NoPagingDuringTheFirstTimeTutorial()
	{
		GameHost host = GameHost.Start();

		// During the first-time tutorial both a swipe and an arrow tap are ignored.
		host.Run("swipe left");
		host.Run("tap right");
		host.Run("wait 2");

		Assert.True(TutorialManager.Instance.IsFTEActive);
		Assert.Contains("[Casino1 of 6: Lucky Start]", host.Run("show"));
	}

	[Fact]
	public void PagingStopsAtTheFirstAndTheLastCasino()
	{
		GameHost host = StartPastFirstTutorial();
		host.Run("tap left");
		host.Run("wait 1.5");
		Assert.Contains("[Casino1 of 6: Lucky Start] arrows: VegaJankyGreyArrowLeft / ArrowRight", host.Run("show"));

		// Six taps from page one go one past the five pages on the right; the extra tap on the
		// last page must leave it there with a grey right arrow.
		for (int tap = 0; tap < 6; tap++)
		{
			host.Run("tap right");
			host.Run("wait 1.5");
		}

		Assert.Contains("[Casino6 of 6: Diamond Tower] arrows: ArrowLeft / VegaJankyGreyArrowRight", host.Run("show"));
	}

	[Theory]
	[InlineData(300, 500)]
	[InlineData(300, 200)]
	public void ShortOrMostlyVerticalSwipesDoNotPage(float endX, float endY)
	{
		GameHost host = StartPastFirstTutorial();

		// The touch begins at (320, 500). An end at (300, 500) moves 20 px, too short; an end at
		// (300, 200) moves mostly down. Neither pages.
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(320, 500) });
		// Runs one frame so the touch's start and end arrive in separate frames.
		Engine.Frame();
		Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(endX, endY) });
		host.Run("wait 2");

		Assert.Contains("[Casino1 of 6: Lucky Start]", host.Run("show"));
	}

	[Fact]
	public void ASwipeWhileThePagesMoveIsDropped()
	{
		GameHost host = StartPastFirstTutorial();

		host.Run("swipe left");
		// The second swipe comes while the first page move is still running, so only one page is
		// moved.
		host.Run("swipe left");
		host.Run("wait 2");

		Assert.Contains("[Casino2 of 6: Silver Strip]", host.Run("show"));
	}
}
