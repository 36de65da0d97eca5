/// <summary>
/// The enums the scripts and the game data share. The data names members by their text, so a
/// renamed member breaks the rows that use it.
/// </summary>
public static class ClickerConstants
{
	/// <summary>
	/// The games, in casino order; Machine is the first one. All makes an upgrade count for every
	/// game.
	/// </summary>
	public enum TopicType
	{
		Machine,
		Blackjack,
		Roulette,
		Poker,
		Craps,
		Baccarat,
		Keno,
		Bingo,
		Pachinko,
		SicBo,
		PaiGow,
		Lottery,
		Scratchers,
		Mahjong,
		Dominoes,
		All
	}

	/// <summary>
	/// Game adds units, Speed multiplies the cycle speed, Profit adds a percent to the payout and
	/// Investor adds to the bonus each share gives.
	/// </summary>
	public enum UpgradeType
	{
		Game,
		Speed,
		Profit,
		Investor
	}

	/// <summary>
	/// Dollar and Money are other names for Cash.
	/// </summary>
	public enum CashType
	{
		Cash,
		Gold,
		Dollar = Cash,
		Money = Cash
	}

	public enum TutorialType
	{
		FTE,
		Games,
		Levels,
		Casinos,
		Upgrades,
		Shares,
		Shop,
		IapSale,
		Present,
		Notifications,
		PreWheel,
		PreUpgrades,
		PrePerks,
		PreShop
	}

	/// <summary>
	/// The order FairieManager's prize percents use.
	/// </summary>
	public enum Prize
	{
		Cash,
		Shares,
		Gold
	}
}
