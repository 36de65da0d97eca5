using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Starts the game: loads the game data, sets up every manager, loads the save or starts a new
/// game. Holds the cash, the gold (through the billing plug-in's "Gold" currency), the buy
/// multiplier and the lifetime figures, and saves everything into PlayerPrefs.
/// </summary>
public class ClickerGameController : MonoBehaviour
{
	#region FIELDS
	private const string SaveKey = "GameSave";
	private const string GoldCurrency = "Gold";
	private const int ComeBackNotificationRequestCode = 1;

	private static ClickerGameController _instance;
	private ClickerUIController _uiController;

	private double _currentCashTotal;
	private int _purchaseMultiplier = 1;
	private bool _hasBought4xWheel;
	// Nothing is saved before the save is loaded, so setup can't overwrite it.
	private bool _isLoaded;
	private DateTime _lastSaveTime = DateTime.UtcNow;
	#endregion

	#region DELEGATES
	public delegate void ChangePurchaseMultiplier(int amount);
	public event ChangePurchaseMultiplier onChangePurchaseMultiplier;
	#endregion

	#region GETTERS / SETTERS
	public static ClickerGameController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ClickerGameController>();
			}
			return _instance;
		}
	}

	private ClickerUIController UIController
	{
		get
		{
			if (_uiController == null)
			{
				_uiController = FindObjectOfType<ClickerUIController>();
			}
			return _uiController;
		}
	}

	/// <summary>
	/// The shown total, which ClickerUIController lerps up to CurrentCashLerpTotal. Once the lerp
	/// is within a cent, or too small a step to move it, it lands on the target.
	/// </summary>
	public double CurrentCashTotal
	{
		get { return _currentCashTotal; }
		set { _currentCashTotal = (value == _currentCashTotal || CurrentCashLerpTotal - value < 0.01) ? CurrentCashLerpTotal : value; }
	}

	public double CurrentCashLerpTotal { get; private set; }

	public double LifeTimeEarnings { get; private set; }

	public int LifeTimeResets { get; private set; }

	public double CurrentGoldTotal
	{
		get { return (double)Unibiller.GetCurrencyBalance(GoldCurrency); }
	}

	public int PurchaseMulitplier
	{
		get { return _purchaseMultiplier; }
		set
		{
			_purchaseMultiplier = value;
			if (onChangePurchaseMultiplier != null)
			{
				onChangePurchaseMultiplier(value);
			}
		}
	}

	public bool HasBoughtGold { get; set; }

	public bool HasFreeFairyGold { get; set; }

	/// <summary>
	/// The shop shows the 4x wheel only until it is bought.
	/// </summary>
	public bool HasBought4xWheel
	{
		get { return _hasBought4xWheel; }
		set
		{
			_hasBought4xWheel = value;
			if (ShopManager.Instance.listController != null)
			{
				ShopManager.Instance.listController.ShopListUpdate();
			}
		}
	}
	#endregion

	#region UNITY_CALLBACKS
	void Start()
	{
		Dictionary<string, object> gameData = MiniJsonEL.Json.Deserialize(Resources.Load<TextAsset>("GameData").text) as Dictionary<string, object>;

		SettingsManager.Instance.Setup(JSONTools.ReadList(gameData["Settings"]));
		LocalizationManager.Instance.Setup(JSONTools.ReadList(gameData["Localization"]));
		TutorialManager.Instance.Setup(JSONTools.ReadList(gameData["Tutorials"]));
		CasinoManager.Instance.Setup(JSONTools.ReadList(gameData["Casinos"]));
		LevelUpObjectManager.Instance.Setup(JSONTools.ReadList(gameData["Machines"]), JSONTools.ReadList(gameData["Levels"]));
		UpgradesManager.Instance.Setup(JSONTools.ReadList(gameData["Upgrades"]));
		InvestorManager.Instance.Setup(JSONTools.ReadList(gameData["Perks"]));
		ShopManager.Instance.Setup(JSONTools.ReadList(gameData["Shop"]));
		IAPStoreManager.Instance.Setup(JSONTools.ReadList(gameData["IAP"]));
		FairieManager.Instance.LoadFromParse(JSONTools.ReadList(gameData["Fairies"]));

		bool newGame = !LoadData();
		if (newGame)
		{
			CreateDefaultData();
		}
		_isLoaded = true;

		UpgradesManager.Instance.SetCellsToShow();
		InvestorManager.Instance.SetCellsToShow();
		FairieManager.Instance.StartFairieMode();

		UIController.showWelcomeBack();
		if (newGame)
		{
			TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.FTE, true);
		}
		ClickerAnalytics.Instance.ReportSessionStart();
		ClickerNotifications.CancelAllNotifications();
		SaveData();
	}

	void Update()
	{
		// One present per five bought games.
		if (FairieManager.Instance.FairieModeActive)
		{
			FairieManager.Instance.GamesActive = LevelUpObjectManager.Instance.GamesUnlocked;
		}

		// Once the FTE is done, the notifications hint shows when nothing else is up; closing it registers for push.
		if (TutorialManager.Instance.CurrentTutorial == null && TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.FTE))
		{
			TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.Notifications, true);
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (!_isLoaded)
		{
			return;
		}

		if (paused)
		{
			SaveData();
			ClickerAnalytics.Instance.ReportSessionStop();
			ScheduleComeBackNotification();
		}
		else
		{
			// The welcome back pays what the machines earned since the pause's save.
			UIController.showWelcomeBack();
			ClickerAnalytics.Instance.ReportSessionStart();
			ClickerNotifications.CancelAllNotifications();
		}
	}

	void OnApplicationQuit()
	{
		SaveData();
		ScheduleComeBackNotification();
	}

	/// <summary>
	/// Reminds the player a day after leaving; the next start or resume cancels it.
	/// </summary>
	private void ScheduleComeBackNotification()
	{
		ClickerNotifications.ScheduleNotification(LocalizationManager.Instance.GetLocalizedText("Notification_ComeBack_Title", "Your casino misses you!"),
			LocalizationManager.Instance.GetLocalizedText("Notification_ComeBack_Message", "Your games have been earning. Come back and collect!"),
			new Dictionary<string, string>(), DateTime.Now.AddDays(1), ComeBackNotificationRequestCode);
	}
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// Adds to the target total and to the lifetime earnings. Without lerp the shown total jumps
	/// there at once, so the cash can be spent right away.
	/// </summary>
	public void AddCash(double amount, bool lerp = true)
	{
		CurrentCashLerpTotal += amount;
		LifeTimeEarnings += amount;
		if (!lerp)
		{
			_currentCashTotal = CurrentCashLerpTotal;
		}
	}

	/// <summary>
	/// False, and nothing taken, when the shown total is short of amount.
	/// </summary>
	public bool RemoveCash(double amount)
	{
		if (amount > CurrentCashTotal)
		{
			return false;
		}
		_currentCashTotal -= amount;
		CurrentCashLerpTotal -= amount;
		return true;
	}

	public void AddGold(double amount)
	{
		Unibiller.CreditBalance(GoldCurrency, (decimal)amount);
	}

	/// <summary>
	/// The billing plug-in keeps the gold at once, so the game is saved with what it bought.
	/// </summary>
	public bool RemoveGold(double amount)
	{
		bool removed = Unibiller.DebitBalance(GoldCurrency, (decimal)amount);
		if (removed)
		{
			SaveData();
		}
		return removed;
	}

	/// <summary>
	/// Applies a bought (or, on load, a saved) upgrade or perk: the share bonus through the
	/// InvestorManager, the machine types through the LevelUpObjectManager.
	/// </summary>
	public void UpgradePurchased(IListItem upgrade, bool prePurchased)
	{
		if (upgrade.UpgradeType == ClickerConstants.UpgradeType.Investor)
		{
			InvestorManager.Instance.UpgradeInvestorBonus(upgrade);
		}
		else
		{
			LevelUpObjectManager.Instance.AddUpgrade(upgrade.ItemTopic, upgrade.UpgradeType, upgrade.Reward);
		}

		if (!prePurchased)
		{
			UpgradesManager.Instance.SetCellsToShow();
			InvestorManager.Instance.SetCellsToShow();
		}
	}

	/// <summary>
	/// Awards the shares, then starts the run again: cash, machines, upgrades, perks, casinos and
	/// the buy multiplier.
	/// </summary>
	public void SharesSold()
	{
		FairieManager.Instance.StopFairieMode();
		InvestorManager.Instance.AwardInvestors();
		LifeTimeResets++;

		_currentCashTotal = 0;
		CurrentCashLerpTotal = 0;
		LevelUpObjectManager.Instance.Reset();
		UpgradesManager.Instance.Reset();
		InvestorManager.Instance.Reset();
		CasinoManager.Instance.Reset();
		UIController.Reset();
		UpgradesManager.Instance.SetCellsToShow();
		InvestorManager.Instance.SetCellsToShow();

		FairieManager.Instance.StartFairieMode();
		RateGamePopup.Instance.ShowRateGame();
		SaveData();
	}

	/// <summary>
	/// The shop's share claim: the shares without a reset.
	/// </summary>
	public void InvestorsClaimed()
	{
		InvestorManager.Instance.AwardInvestors();
		LevelUpObjectManager.Instance.ForceCellUpdates();
	}

	public double EarningsInTimePeriod(double seconds, bool includeRemainder = false)
	{
		return LevelUpObjectManager.Instance.AmountEarned(seconds, includeRemainder);
	}

	public double SecondsSinceLastSave()
	{
		return Math.Max(0, (DateTime.UtcNow - _lastSaveTime).TotalSeconds);
	}

	public double EarningsSinceLastSave(bool includeRemainder)
	{
		return EarningsInTimePeriod(SecondsSinceLastSave(), includeRemainder);
	}

	public void openIAPStore()
	{
		UIController.OnClickOpenUI(UIController.iapStoreObject, null);
	}

	public void SaveData()
	{
		if (!_isLoaded)
		{
			return;
		}

		_lastSaveTime = DateTime.UtcNow;
		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{ "SaveTime", _lastSaveTime.ToString("o") },
			{ "Cash", CurrentCashLerpTotal },
			{ "LifeTimeEarnings", LifeTimeEarnings },
			{ "LifeTimeResets", LifeTimeResets },
			{ "HasBoughtGold", HasBoughtGold },
			{ "HasBought4xWheel", HasBought4xWheel },
			{ "HasFreeFairyGold", HasFreeFairyGold },
			{ "HasSeenStats", UIController.HasSeenStats },
			{ "Tutorials", TutorialManager.Instance.ToDictionary() },
			{ "Casinos", CasinoManager.Instance.ToDictionary() },
			{ "Shop", ShopManager.Instance.ToDictionary() },
			{ "Investors", InvestorManager.Instance.ToDictionary() },
			{ "Upgrades", UpgradesManager.Instance.ToDictionary() },
			{ "AdBoost", AdBoostManager.Instance.ToDictionary() },
			{ "Machines", LevelUpObjectManager.Instance.ToDictionary() }
		};

		PlayerPrefs.SetString(SaveKey, MiniJsonEL.Json.Serialize(data));
		PlayerPrefs.Save();
	}
	#endregion

	#region PRIVATE_METHODS
	/// <summary>
	/// False when there is no save. Upgrades and perks load before the machines, whose saved
	/// cycle is measured against the upgraded speed; cash comes last, over anything a machine
	/// paid while loading.
	/// </summary>
	private bool LoadData()
	{
		Dictionary<string, object> data = MiniJsonEL.Json.Deserialize(PlayerPrefs.GetString(SaveKey, string.Empty)) as Dictionary<string, object>;
		if (data == null)
		{
			return false;
		}

		TutorialManager.Instance.FromDictionary(Section(data, "Tutorials"));
		CasinoManager.Instance.FromDictionary(Section(data, "Casinos"));
		ShopManager.Instance.FromDictionary(Section(data, "Shop"));
		InvestorManager.Instance.FromDictionary(Section(data, "Investors"));
		UpgradesManager.Instance.FromDictionary(Section(data, "Upgrades"));
		AdBoostManager.Instance.FromDictionary(Section(data, "AdBoost"));
		LevelUpObjectManager.Instance.FromDictionary(Section(data, "Machines"));

		HasBoughtGold = Convert.ToBoolean(data["HasBoughtGold"]);
		HasBought4xWheel = Convert.ToBoolean(data["HasBought4xWheel"]);
		HasFreeFairyGold = Convert.ToBoolean(data["HasFreeFairyGold"]);
		UIController.HasSeenStats = Convert.ToBoolean(data["HasSeenStats"]);
		LifeTimeResets = JSONTools.ReadInt(data["LifeTimeResets"]);
		LifeTimeEarnings = JSONTools.ReadDouble(data["LifeTimeEarnings"]);
		CurrentCashLerpTotal = JSONTools.ReadDouble(data["Cash"]);
		_currentCashTotal = CurrentCashLerpTotal;
		_lastSaveTime = DateTime.Parse(data["SaveTime"].ToString(), null, System.Globalization.DateTimeStyles.RoundtripKind);
		return true;
	}

	/// <summary>
	/// A new game: every machine new, and the cash the first machine costs, which the FTE has the
	/// player buy.
	/// </summary>
	private void CreateDefaultData()
	{
		LevelUpObjectManager.Instance.FromDictionary(new Dictionary<string, object>());
		CurrentCashLerpTotal = LevelUpObjectManager.Instance.Machines[0].StartingPrice;
		_currentCashTotal = CurrentCashLerpTotal;
	}

	private static Dictionary<string, object> Section(Dictionary<string, object> data, string key)
	{
		object section = null;
		data.TryGetValue(key, out section);
		return section as Dictionary<string, object> ?? new Dictionary<string, object>();
	}
	#endregion
}
