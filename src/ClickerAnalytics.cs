using UnityEngine;
using System;
using System.Collections.Generic;
using MelriLor.Analytics;

/// <summary>
/// Singleton class used to fire analytics events during the game.
/// </summary>
public class ClickerAnalytics : MonoBehaviour
{
    /// <summary>
    /// Singleton instance field.
    /// </summary>
    private static ClickerAnalytics _instance;

    // How often to report one minute of active play time
    private float REPORTING_INTERVAL_SECONDS = 60.0f;

    // Use this for initialization

    private void Start()
    {
        // Lets be really sure we have an initial timestamp
        System.DateTime timeStamp = System.DateTime.Now;

        // MinValue means no stored value, so the first launch records the start time and later
        // launches keep it.
        if (this.InitialTimeStamp == System.DateTime.MinValue)
        {
            this.InitialTimeStamp = timeStamp;
        }

        if (this.ShareClaimTimeStamp == System.DateTime.MinValue)
        {
            this.ShareClaimTimeStamp = timeStamp;
        }

        // This runs before the repeating timer starts, so the user-info event is the first one
        // sent.
        SendEvent(Analytics.UserInfoEvent());

        // Start reporting active minutes
        InvokeRepeating("ReportLastActiveMinute", REPORTING_INTERVAL_SECONDS, REPORTING_INTERVAL_SECONDS);
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Singleton instance accessor.
    /// </summary>
    public static ClickerAnalytics Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ClickerAnalytics>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Represents the 0 seconds mark of game play.
    /// </summary>
    public System.DateTime InitialTimeStamp
    {
        get
        {
            string stringValue = PlayerPrefs.GetString("InitialTimeStamp");
            if (string.IsNullOrEmpty(stringValue))
            {
                return System.DateTime.MinValue;
            }
            else
            {
                // Stored and parsed in the invariant culture, so a change of device language or
                // region still reads it.
                return Convert.ToDateTime(stringValue, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        set
        {
            PlayerPrefs.SetString("InitialTimeStamp", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Represents the actual time played (excluding time spent in menu, or with the app in the background).
    /// </summary>
    public int GameRealTimeSeconds
    {
        get
        {
            // This is wall-clock time since the first launch, including time in the background.
            return Convert.ToInt32((System.DateTime.Now - this.InitialTimeStamp).TotalSeconds);
        }
    }

    /// <summary>
    /// The active time played in minutes.  Provides a more useful context than seconds when evaluating user retention and feature frequency.
    /// </summary>
    public int ActiveMinute
    {
        get
        {
            // The count starts at 1, so the first report is minute 1.
            return PlayerPrefs.GetInt("ActiveMinute", 1);
        }

        set
        {
            PlayerPrefs.SetInt("ActiveMinute", value);
        }
    }

    /// <summary>
    /// Tracks how many level ups have happened in the last active minute, since the previous analytics import.
    /// </summary>
    public int LevelUpsActiveMinute
    {
        get
        {
            return PlayerPrefs.GetInt("LevelUpsActiveMinute", 0);
        }

        set
        {
            PlayerPrefs.SetInt("LevelUpsActiveMinute", value);
        }
    }

    /// <summary>
    /// Tracks how many taps have occurred in the last active minute, since the previous analytics import.
    /// </summary>
    public int TapsActiveMinute
    {
        get
        {
            return PlayerPrefs.GetInt("TapsActiveMinute", 0);
        }

        set
        {
            PlayerPrefs.SetInt("TapsActiveMinute", value);
        }
    }

    /// <summary>
    /// The current count of app sessions.
    /// </summary>
    public int SessionCount
    {
        get
        {
            return PlayerPrefs.GetInt("SessionCount", 0);
        }

        set
        {
            PlayerPrefs.SetInt("SessionCount", value);
        }
    }

    /// <summary>
    /// Keeps track of how many time the user has claimed shares.
    /// </summary>
    public int ShareClaimCount
    {
        get
        {
            return PlayerPrefs.GetInt("ShareClaimCount", 0);
        }

        set
        {
            PlayerPrefs.SetInt("ShareClaimCount", value);
        }
    }

    /// <summary>
    /// Represents the last 0 moment for the purposes of real-time analytics calculations.
    /// </summary>
    public System.DateTime ShareClaimTimeStamp
    {
        get
        {
            string stringValue = PlayerPrefs.GetString("ShareClaimTimeStamp");
            if (string.IsNullOrEmpty(stringValue))
            {
                return System.DateTime.MinValue;
            }
            else
            {
                return Convert.ToDateTime(stringValue, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        set
        {
            PlayerPrefs.SetString("ShareClaimTimeStamp", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Represents the last 0 moment for the purposes of active time played
    /// </summary>

    public int ShareClaimActiveMinute
    {
        get
        {
            return PlayerPrefs.GetInt("ShareClaimActiveMinute", 0);
        }

        set
        {
            PlayerPrefs.SetInt("ShareClaimActiveMinute", value);
        }
    }	


    /// <summary>
    /// The time in seconds since the last Share Claim, based on real time.
    /// </summary>
    public int LastShareClaimRealTimeSeconds
    {
        get
        {
            return Convert.ToInt32((System.DateTime.Now - this.ShareClaimTimeStamp).TotalSeconds);
        }
    }

    /// <summary>
    ///  The time in seconds since the last Share Claim, based on active time played.
    /// </summary>
    public int LastShareClaimActiveTimeSeconds
    {
        get
        {
            int active_minutes = this.ActiveMinute - this.ShareClaimActiveMinute;
            // This counts whole reported minutes. For example, ActiveMinute 12 minus a claim at
            // minute 9 gives 180 seconds.
            return active_minutes * 60;
        }
    }

    /// <summary>
    /// The count of real money purchases (this is used to track how purchases that may not have concrete price data).
    /// </summary>
    public int RealMoneyPurchaseCount
    {
        get
        {
            return PlayerPrefs.GetInt("RealMoneyPurchaseCount", 0);
        }

        set
        {
            PlayerPrefs.SetInt("RealMoneyPurchaseCount", value);
        }
    }

    /// <summary>
    /// The number of Wheel Spins that the user has taken throughout their gaming history.
    /// </summary>
    public int WheelSpinCount
    {
        get
        {
            return PlayerPrefs.GetInt("WheelSpinCount", 0);
        }

        set
        {
            PlayerPrefs.SetInt("WheelSpinCount", value);
        }
    }


    private void AddTimingInformation(AnalyticEvent ae)
    {
        ae.AddInt("ov:Active Minute #", this.ActiveMinute);
        ae.AddInt("Active Time since Share Claim", this.LastShareClaimActiveTimeSeconds);
        ae.AddInt("ov:Real Time", this.GameRealTimeSeconds);
        ae.AddInt("Real Time since Share Claim", this.LastShareClaimRealTimeSeconds);

        ae.AddInt("ov:App Session Count", this.SessionCount);
        ae.AddInt("ov:Share Claim Count", this.ShareClaimCount);
    }

    private void AddProgressPerformanceInformation(AnalyticEvent ae)
    {
        // This Activity's stats
        ae.Add("Lifetime Earnings", ClickerGameController.Instance.LifeTimeEarnings);

        // Investor stats
        ae.AddDouble("Current Shares", System.Math.Round(InvestorManager.Instance.CurrentInvestorTotal,2));
        ae.AddDouble("Claim Shares", System.Math.Round(InvestorManager.Instance.InvestorsGainedOnRestart,2));
        ae.AddDouble("Bonus Per Share", InvestorManager.Instance.Bonus);

        // Machine stats
        ItemListController listController;
        List<string> unlockList = new List<string>();
        int numUnlocked = 0;

        var levelupGroups = LevelUpObjectManager.Instance.listControllers;

        if (levelupGroups != null)
        {
            for (int group = 0; group < levelupGroups.Count; ++group)
            {
                if (levelupGroups[group].Items != null)
                {
                    List<IListItem> items = levelupGroups[group].Items;
                    for (int machine = 0; machine < items.Count; ++machine)
                    {
                        // Every item in these lists is assumed to be a LevelupObjectController;
                        // any other type makes this cast throw.
                        LevelupObjectController levelupObject = (LevelupObjectController)items[machine];
                        if (levelupObject.IsPurchased)
                        {
                            numUnlocked++;

                            unlockList.Add(levelupObject.CurrentGameLevel.level.ToString());
                        }
                        else
                        {
                            // Locked machines are sent as "-1" so that each position in the list
                            // still maps to one machine.
                            unlockList.Add("-1");
                        }
                    }
                }
            }
        }

        ae.AddString("Machine Unlocks", string.Join(",", unlockList.ToArray()));
        ae.AddString("Max Unlocked Machine", numUnlocked.ToString());

        // Upgrade Stats
        listController = UpgradesManager.Instance.listController;
        if (listController != null && listController.Items != null)
        {
            List<IListItem> items = listController.Items;

            // Flags are sent in blocks of 100 per field, named Unlocks0, Unlocks1 and so on. For
            // example, 250 items give fields 0 to 2.
            int flagsPerField = 100;
            for (int numSent = 0; numSent * flagsPerField < items.Count; ++numSent)
            {
                unlockList = new List<string>();
                for (int shopNumber = 0; shopNumber < flagsPerField; ++shopNumber)
                {
                    if (numSent * flagsPerField + shopNumber >= items.Count)
                    {
                        break;
                    }
                    unlockList.Add(items[numSent * flagsPerField + shopNumber].IsPurchased ? "1" : "0");
                }

                ae.AddString("Unlocks" + numSent, string.Join(",", unlockList.ToArray()));
            }
        }

        // Share Shop Stats
        unlockList = new List<string>();

        listController = InvestorManager.Instance.listController;
        if (listController != null && listController.Items != null)
        {
            List<IListItem> items = listController.Items;
            for (int i = 0; i < items.Count; ++i)
            {
                unlockList.Add(items[i].IsPurchased ? "1" : "0");
            }
        }

        ae.AddString("Share Shop Unlocks", string.Join(",", unlockList.ToArray()));


        unlockList = new List<string>();

        // Gold Shop Stats
        listController = ShopManager.Instance.listController;
        if (listController != null && listController.Items != null)
        {
            List<IListItem> items = listController.Items;

            for (int i = 0; i < items.Count; ++i)
            {
                // The keys are one-based so they match the positions passed to
                // ReportGoldShopPurchase.
                int purchaseCount = PlayerPrefs.GetInt("GoldShop_" + (i + 1), 0);

                unlockList.Add(purchaseCount.ToString());
            }

        }

        ae.AddString("Gold Shop Unlocks", string.Join(",", unlockList.ToArray()));

        // Casino Stats
        unlockList = new List<string>();
        List<CasinoController> casinoControllerList = CasinoManager.Instance.casinoControllers;

        // Casinos with no data are skipped, so positions in this string can shift.
        for (int i = 0; i < casinoControllerList.Count; ++i)
        {
            if (casinoControllerList[i].Casino != null)
            {
                unlockList.Add(casinoControllerList[i].Casino.IsPurchased ? "1" : "0");
            }
        }

        ae.AddString("Casino Unlocks", string.Join(",", unlockList.ToArray()));
	}

	private void AddUserBehaviorInformation(AnalyticEvent ae)
	{
		ae.AddInt("ov:Real Money Purchase Count", RealMoneyPurchaseCount);
		ae.AddInt("Tap Count over last active minute", TapsActiveMinute);
		ae.AddInt("ov:Total Wheel Spins", WheelSpinCount);
	}

	private void SendEvent(AnalyticEvent ae)
	{
	   	ae.Send();
	}

    // Called every minute to reset level up count and send adhoc analytics
    private void ReportLastActiveMinute()
    {
		AnalyticEvent ae = new AnalyticEvent("ActiveMinute");

		AddTimingInformation(ae);
		AddProgressPerformanceInformation(ae);
		AddUserBehaviorInformation(ae);

		ae.AddInt("Level Ups Last Active Minute", LevelUpsActiveMinute);

		SendEvent(ae);

        // The counters are reset only after the event is sent, so the event carries this minute's
        // totals.
        this.ActiveMinute += 1;
        this.LevelUpsActiveMinute = 0;
        this.TapsActiveMinute = 0;
    }

	/// <summary>
	/// Reports a machine level up.
	/// </summary>
	/// <param name="currentLevelupObject">Current levelup object.</param>
	/// <param name="gameLevel">Game level.</param>
	public void ReportMachineLevelup(LevelupObjectController currentLevelupObject, GameLevel gameLevel)
	{
		LevelUpsActiveMinute ++;

		AnalyticEvent ae = GetBaseProgressMadeEvent();

		int machinePosition = FindMachinePosition(currentLevelupObject);

		// A position of 0 means the group list was missing or empty, and no event is sent.
		if (machinePosition > 0)
		{
			ae.AddString("Progress Type", "Machine Level");
			ae.AddString("Progress Value", machinePosition + "," + gameLevel.level);

			SendEvent(ae);
		}
	}

	public void ReportUpgradeShopPurchase(int position)
	{
		AnalyticEvent ae = GetBaseProgressMadeEvent();
		
		ae.AddString("Progress Type", "Upgrade Shop");
		ae.AddInt("Progress Value", position);

		SendEvent(ae);
	}

	public void ReportShareShopPurchase(int position)
	{
		AnalyticEvent ae = GetBaseProgressMadeEvent();
		
		ae.AddString("Progress Type", "Share Shop");
		ae.AddInt("Progress Value", position);

		SendEvent(ae);
	}

    public void ReportGoldShopPurchase(int position)
	{
        int purchaseCount = PlayerPrefs.GetInt("GoldShop_" + position, 0);
        PlayerPrefs.SetInt("GoldShop_" + position, purchaseCount + 1);

		AnalyticEvent ae = GetBaseProgressMadeEvent();
		
		ae.AddString("Progress Type", "Gold Shop");
		ae.AddInt("Progress Value", position);

		SendEvent(ae);
	}

    /// <summary>
    /// Reports the casino purchase.
    /// </summary>
    /// <param name="position">Position.</param>
    public void ReportCasinoPurchase(int position)
    {
        AnalyticEvent ae = GetBaseProgressMadeEvent();

        ae.AddString("Progress Type", "Casino");
        ae.AddInt("Progress Value", position);

        SendEvent(ae);
    }

    public void ReportShareClaim()
    {
        this.ShareClaimCount++;
        AnalyticEvent ae = GetBaseProgressMadeEvent();

        ae.AddString("Progress Type", "Share Claim");
        ae.AddDouble("Progress Value", System.Math.Round(InvestorManager.Instance.LifeTimeInvestorsEarned, 2));

        SendEvent(ae);

        // Reset our counter AFTER we report this analytics event.
        this.ShareClaimActiveMinute = this.ActiveMinute;
        this.ShareClaimTimeStamp = System.DateTime.Now;
    }

		
	AnalyticEvent GetBaseProgressMadeEvent()
	{
		AnalyticEvent ae = new AnalyticEvent("ProgressMade");
		
		AddTimingInformation(ae);
		AddProgressPerformanceInformation(ae);
		AddUserBehaviorInformation(ae);
		
		return ae;
	}	
	
	public void ReportSessionStart()
	{
		this.SessionCount++;
		PlayerPrefs.SetInt("SessionCount", this.SessionCount);

		AnalyticEvent ae = new AnalyticEvent("SessionStart");
		
		SendEvent(ae);
	}

	public void ReportSessionStop()
	{
		AnalyticEvent ae = new AnalyticEvent("SessionStop");
		
		SendEvent(ae);
	}
	
	public void ReportPushOpened(bool isLocal)
	{
		AnalyticEvent ae = new AnalyticEvent("Push Opened");
		ae.Add("IsLocal", isLocal ? 1 : 0);
		
		SendEvent(ae);
	}
	
	public void ReportRealPurchase(string productId, int pricingTier, string receipt)
	{
		this.RealMoneyPurchaseCount++;
		
		AnalyticEvent ae = new AnalyticEvent("Real Purchase Success");
		
		ae.AddString("IAP Name", productId);
		ae.AddInt("IAP Pricing Tier", pricingTier);
		ae.AddInt("Verified Status", 0);
		ae.AddString("Receipt", receipt);
		ae.AddInt("Security Score", 0);

		ae.AddInt("ov:PurchaseCount", this.RealMoneyPurchaseCount);
		ae.AddInt("ov:Active Minute #", this.ActiveMinute);
		ae.AddInt("Active Time since Share Claim", this.LastShareClaimActiveTimeSeconds);
		ae.AddInt("ov:Real Time", this.GameRealTimeSeconds);
		ae.AddInt("Real Time since Share Claim", this.LastShareClaimRealTimeSeconds);
		ae.AddInt("ov:App Session Count", this.SessionCount);
		ae.AddInt("ov:Share Claim Count", this.ShareClaimCount);
		
		SendEvent(ae);
	}
	
	public void ReportMachineFunnel(LevelupObjectController currentLevelupObject)
	{
		int machinePosition = FindMachinePosition(currentLevelupObject);

		if (machinePosition > 0)
		{
			AnalyticEvent ae = new AnalyticEvent("funnel.machine");
			ae.AddInt("Progression", machinePosition);
			ae.AddInt("Branch", 0);
			ae.AddInt("Version", 1);

			SendEvent(ae);
		}
	}

    public void ReportNUFFunnel(int position)
    {
        AnalyticEvent ae = new AnalyticEvent("funnel.nuf");
        ae.AddInt("Progression", position);
        ae.AddInt("Branch", 0);
        ae.AddInt("Version", 1);

        SendEvent(ae);
    }

	public void RecordTap()
	{
		this.TapsActiveMinute++;
	}
	
	public void RecordWheelSpin()
	{
		this.WheelSpinCount++;
	}
	
	/// <summary>
	/// As a helper method, this method is responsible to return an int representing the position of the machine in our list of machines.
	/// </summary>
	/// <param name="currentLevelupObject">Current levelup object.</param>
	private int FindMachinePosition(LevelupObjectController currentLevelupObject)
	{
		// Returns the object's one-based position across all groups, in order. If the object is
		// not found, it returns the total machine count instead.
		int machinePosition = 0;
		bool hasBeenFound = false;
		
		var levelupGroups = LevelUpObjectManager.Instance.listControllers;
		
		if (levelupGroups != null)
		{
			for(int group = 0; group < levelupGroups.Count; group++)
			{
				if(levelupGroups[group].Items != null)
				{
					List<IListItem> items = levelupGroups[group].Items;
					for(int index = 0; index < items.Count; index++)
					{
						LevelupObjectController levelupObject = (LevelupObjectController)items[index];
						machinePosition ++;
						
						if (levelupObject.Equals(currentLevelupObject))
						{
							hasBeenFound = true;
							break;
						}
					}
				}
				
				if (hasBeenFound) {
					break;
				}
			}
		}
		
		return machinePosition;
	}
}
