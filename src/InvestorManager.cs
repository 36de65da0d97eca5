/*
 * Tracks the player's share balance, the lifetime number of shares earned and the number of shares
 * a reset would grant now. Update recomputes the pending amount every frame from the game
 * controller's lifetime earnings, refreshes the labels, and decides whether to spin the
 * notification button. A coroutine timer, first started in Start, limits how often that button
 * spins. Share-shop items spend shares through RemoveInvestors. Selling shares opens a yes/no
 * dialog whose yes-callback is SellShares, which plays effects and passes the reset to the game
 * controller. ToDictionary and FromDictionary save and load the totals and hand each list item its
 * own purchase data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region ENUMS
#endregion

#region ABSTRACTS
#endregion

#region INTERFACES
#endregion

#region CLASSES

[Serializable]
public sealed class InvestorManager : MonoBehaviour
{
	#region FIELDS
    /// <summary>
    /// Upper limit on how many unpurchased investor cells SetCellsToShow marks visible; any further
    /// unpurchased cells and every purchased cell are hidden.
    /// </summary>
    public int cellAmountToShow = 15;
    public ItemListController listController;
    public UILabel totalInvestorLabel;
    public UILabel claimInvestorTotalLabel;
    public UILabel descriptionCountLabel;
    public Animator buttonNotification;
    public ParticleSystem shareExplosion;
    public GameObject LightsObjects;

    /// <summary>
    /// StartShakeTimer sets this after a random 5 to 9 second wait, and SetButtonNotification
    /// clears it when a spin fires. It starts false, so no spin can happen before the first timer
    /// ends.
    /// </summary>
    private bool _canDoButtonNotification;

    private static InvestorManager _instance;
    private double _currentInvestorTotal;
    private double _lifeTimeInvestorsEarned;
    private double _investorsGainedOnRestart;
    private double _bonus;

    public const string SellSharesAchievementId = "YOUR_ACHIEVEMENT_ID";
	#endregion

	#region GETTERS / SETTERS
    /// <summary>
    /// The scene is searched only while the cached reference is null. If no InvestorManager exists,
    /// this returns null and searches again on every access.
    /// </summary>
    public static InvestorManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(InvestorManager)) as InvestorManager;
            return _instance;
        }
    }

    public double CurrentInvestorTotal
    {
        get { return _currentInvestorTotal; }
        set { _currentInvestorTotal = value; }
    }

    /// <summary>
    /// The setter is private, so this changes only through AwardInvestors, HardReset and
    /// FromDictionary. CalculateNewInvestors subtracts it so shares already granted are not counted
    /// again.
    /// </summary>
    public double LifeTimeInvestorsEarned
    {
        get { return _lifeTimeInvestorsEarned; }
        private set { _lifeTimeInvestorsEarned = value; }
    }

    public double InvestorsGainedOnRestart
    {
        get { return _investorsGainedOnRestart; }
        set { _investorsGainedOnRestart = value; }
    }

    /// <summary>
    /// Held shares multiplied by the bonus per share; for example, 20 shares at a bonus of 2 give
    /// 40.
    /// </summary>
    public double InvestorModifier
    {
        get
        {
            return CurrentInvestorTotal*Bonus;
        }
    }

    public double Bonus
    {
        get
        {
            return _bonus;
        }
        set
        {
            _bonus = value;
        }
    }

    /// <summary>
    /// The same product, but for pending shares. The sell dialog shows it as the percentage
    /// increase in profits.
    /// </summary>
    public double InvestorRestartPercent
    {
        get
        {
            return InvestorsGainedOnRestart*Bonus;
        }
    }
	#endregion

	#region DELEGATES
    #region SharesRemoved
    public delegate void SharesRemoved();
    /// <summary>
    /// Raised only when RemoveInvestors actually deducts shares.
    /// </summary>
    public event SharesRemoved onSharesRemoved;
    #endregion
    #region SharesAdded
    public delegate void SharesAdded();
    /// <summary>
    /// Raised by AddSharesBonus after the shares are added.
    /// </summary>
    public event SharesAdded onSharesAdded;
    #endregion
	#endregion

	#region EVENTS
	#endregion

	#region COROUTINES
	#endregion

	#region UNITY_CALLBACKS
    private void Start()
    {
        // Starts the first cooldown so the button cannot spin right when the scene starts.
        StartCoroutine(StartShakeTimer());
    }

    private void Update()
    {
        // Recalculates before the labels are drawn, so the labels show this frame's pending value.
        CalculateNewInvestors();
        UpdateDisplay();

        if (listController != null &&
            listController.Items != null)
        {
            // Each list item is cast to the investor cell type so its unlock and purchase flags
            // can be read.
            List<InvestorObjectController> investorItems = listController.Items.ConvertAll(i => i as InvestorObjectController);
            InvestorObjectController purchaseableInvestor = investorItems.Find(item => item.IsUnlocked && !item.IsPurchased);
            // For example, 60 pending against 100 held gives 0.6, which is enough to shake the
            // button. && binds tighter than ||, so the button also shakes whenever an unlocked,
            // unpurchased investor exists. With zero held shares the ratio is meaningless, which
            // is why the total must also be above zero.
            double claimRatio = InvestorsGainedOnRestart/CurrentInvestorTotal;
            bool buttonShouldShake = (claimRatio >= 0.5 && CurrentInvestorTotal > 0 || purchaseableInvestor != null);
            SetButtonNotification(buttonShouldShake);
        }
    }
	#endregion

	#region PUBLIC_METHODS
    /// <summary>
    /// Writes the three totals. When the list exists, it also writes an "InvestorUpgrades" map that
    /// each item fills with its own entry. Bonus is not written.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        data.Add("CurrentInvestorTotal", CurrentInvestorTotal);
        data.Add("LifeTimeInvestorsEarned", LifeTimeInvestorsEarned);
        data.Add("InvestorsGainedOnRestart", InvestorsGainedOnRestart);

        if (listController != null &&
            listController.Items != null)
        {
            List<IListItem> items = listController.Items;
            Dictionary<string, object> investorData = new Dictionary<string, object>();
            for (int i = 0; i < items.Count; i++)
            {
                items[i].ToDictionary(investorData);
            }
            data.Add("InvestorUpgrades", investorData);
        }

        return data;
    }

    /// <summary>
    /// Every key is optional; a missing key leaves the current value as it is. Upgrade entries are
    /// matched to items by ObjectId, and entries with no matching item are ignored.
    /// </summary>
    public void FromDictionary(Dictionary<string, object> data)
    {
        object temp = null;
        if (data.TryGetValue("CurrentInvestorTotal", out temp))
        {
            CurrentInvestorTotal = JSONTools.ReadDouble(temp);
        }

        if (data.TryGetValue("LifeTimeInvestorsEarned", out temp))
        {
            LifeTimeInvestorsEarned = JSONTools.ReadDouble(temp);
        }

        if (data.TryGetValue("InvestorsGainedOnRestart", out temp))
        {
            InvestorsGainedOnRestart = JSONTools.ReadDouble(temp);
        }

        if (data.TryGetValue("InvestorUpgrades", out temp))
        {
            Dictionary<string, object> investorData = temp as Dictionary<string, object>;
            if (investorData != null && listController != null &&
                listController.Items != null)
            {
                List<IListItem> items = listController.Items;
                foreach (KeyValuePair<string, object> kvp in investorData)
                {
                    IListItem b = items.Find(item => kvp.Key == item.ObjectId);
                    if (b != null)
                    {
                        b.FromDictionary(kvp.Value as Dictionary<string, object>);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Creates the investor cells from game data. Items stays empty until this runs, so saving,
    /// loading and the Update checks see no investors before then.
    /// </summary>
    public void Setup(List<object> gameData)
    {
        if (listController != null)
        {
            listController.SetupListCells(gameData, ItemListController.CellType.InvestorPurchaseObject);
        }
    }

    /// <summary>
    /// Sets all three totals to zero, restores the starting bonus and resets every cell. Reset, by
    /// contrast, keeps the totals.
    /// </summary>
    public void HardReset()
    {
        CurrentInvestorTotal = 0;
        InvestorsGainedOnRestart = CurrentInvestorTotal;
        LifeTimeInvestorsEarned = CurrentInvestorTotal;
        Bonus = SettingsManager.Instance.StartingInvestorBonus;

        if (listController != null)
        {
            listController.ResetListCells();
        }
    }

    /// <summary>
    /// Every purchase goes to the game controller. Only live purchases are reported to analytics,
    /// using a 1-based position in the list; loading passes prePurchased as true.
    /// </summary>
    public void InvestorUpgradePurchased(IListItem upgrade, bool prePurchased = false)
    {
        ClickerGameController.Instance.UpgradePurchased(upgrade, prePurchased);

        if (!prePurchased && listController != null && listController.Items != null)
        {
            int indexPurchased = listController.Items.IndexOf(upgrade);
            if (indexPurchased >= 0)
            {
                ClickerAnalytics.Instance.ReportShareShopPurchase(indexPurchased + 1);
            }
        }
    }

    /// <summary>
    /// Chooses among three dialogs, and each one calls SellShares on yes. With 5 or fewer pending
    /// shares, it warns. If pending shares are at least a quarter of held shares, it confirms and
    /// shows the count and the percentage. Otherwise it warns about the 25% threshold. For example,
    /// holding 100 with 30 pending gives the confirmation, while 20 pending gives the warning. With
    /// 0 held and 6 pending, 6 ≥ 0, so the confirmation shows.
    /// </summary>
    public void OnSellShares()
    {
        if (InvestorsGainedOnRestart <= 5)
        {
            string title = LocalizationManager.Instance.GetLocalizedText("Dialog_5_Share_Min_Title", "Gain Shares");
            string description = LocalizationManager.Instance.GetLocalizedText("Dialog_5_Share_Min_Description", "You should wait until you gain atleast 5 shares before resetting.  \nReset Anyways?");
            PopupDialog.Instance.ShowYesNoDialog(title, description, null, SellShares, false, ClickerSound.reset);
        }
        else if (InvestorsGainedOnRestart >= CurrentInvestorTotal/4)
        {
            string title = LocalizationManager.Instance.GetLocalizedText("Dialog_Sell_Shares_Confirm_Title", "Gain Shares");
            string description = LocalizationManager.Instance.GetLocalizedText("Dialog_Sell_Shares_Confirm_Description", "You are about to gain {0} shares.  This will reset your progress, but it's worth it!");
            string amount = LocalizationManager.Instance.GetLocalizedText("Dialog_Sell_Shares_Percent", "Claiming will increase your profits by");

            // The percentage is InvestorRestartPercent printed with zero decimal places.
            amount += " " + ClickerHelpers.PrettyPrintDouble(InvestorRestartPercent, 0) + "%";
            description = string.Format(description, ClickerHelpers.PrettyPrintDouble(InvestorsGainedOnRestart));
            PopupDialog.Instance.ShowYesNoDialog(title, description, amount, SellShares, false, ClickerSound.reset);
        }
        else
        {
            string title = LocalizationManager.Instance.GetLocalizedText("Dialog_25_Percent_Min_Shares_Title", "Gain Shares");
            string description = LocalizationManager.Instance.GetLocalizedText("Dialog_25_Percent_Min_Shares_Description", "You should wait until you gain at least 25% of your current shares before resetting.  \nReset Anyways?");
            PopupDialog.Instance.ShowYesNoDialog(title, description, null, SellShares, false, ClickerSound.reset);
        }
    }

    /// <summary>
    /// The particle effect and the light show are optional. The game controller's SharesSold
    /// performs the reset itself.
    /// </summary>
    private void SellShares ()
    {
        if (shareExplosion != null)
        {
            // Moves the particle object onto the "Particle" layer before it plays.
            shareExplosion.gameObject.layer = LayerMask.NameToLayer("Particle");
            shareExplosion.Play();
        }
        if (LightsObjects != null)
        {
            StartCoroutine(ShareLightShow(2.8f));
        }
        ClickerTopBarLights.Instance.DoLightShow();
        ClickerGameController.Instance.SharesSold();
        ClickerAnalytics.Instance.ReportShareClaim();
    }

    /// <summary>
    /// Shows the light objects for the given number of seconds, then hides them.
    /// </summary>
    private IEnumerator ShareLightShow(float wait = 2.8f)
    {
        LightsObjects.SetActive(true);
        yield return new WaitForSeconds(wait);
        LightsObjects.SetActive(false);
    }

    /// <summary>
    /// Clears item state and restores the starting bonus, but leaves all share totals unchanged.
    /// </summary>
    public void Reset()
    {
        if (listController != null)
        {
            listController.ResetListCells();
        }
        Bonus = SettingsManager.Instance.StartingInvestorBonus;
    }

    /// <summary>
    /// Adds the pending shares to both the held total and the lifetime total. Because the lifetime
    /// total rises, the next CalculateNewInvestors brings pending back toward zero for the same
    /// earnings.
    /// </summary>
    public void AwardInvestors()
    {
        CurrentInvestorTotal += InvestorsGainedOnRestart;
        LifeTimeInvestorsEarned += InvestorsGainedOnRestart;
    }

    private void CalculateNewInvestors()
    {
        // The formula is 150 × √(lifetime earnings / 10^13) minus shares already earned. For
        // example, earnings of 4×10^13 give √4 = 2, so 300; with 100 already earned, 200 are
        // pending.
        InvestorsGainedOnRestart = 150 * Math.Sqrt(ClickerGameController.Instance.LifeTimeEarnings / Math.Pow(10, 13)) - LifeTimeInvestorsEarned;

        // Before the first reset, 5 extra shares are added. A new player with no earnings
        // therefore sees 5 pending, which OnSellShares still treats as too few.
        if (ClickerGameController.Instance.LifeTimeResets == 0)
        {
            InvestorsGainedOnRestart += 5;
        }

        // When lifetime shares already exceed the formula, pending is clamped to zero instead of
        // going negative.
        if (InvestorsGainedOnRestart < 0)
        {
            InvestorsGainedOnRestart = 0;
        }
    }

    /// <summary>
    /// Adds to the held shares only, not to the lifetime total, so these shares do not reduce
    /// future pending amounts.
    /// </summary>
    public void AddSharesBonus(double shares)
    {
        CurrentInvestorTotal += shares;
        if (onSharesAdded != null)
        {
            onSharesAdded();
        }
    }

    private void UpdateDisplay()
    {
        ClickerHelpers.PrettyPrintDoubleWithLabel(CurrentInvestorTotal, totalInvestorLabel);
        if (claimInvestorTotalLabel != null)
        {
            ClickerHelpers.PrettyPrintDoubleWithLabel(InvestorsGainedOnRestart, claimInvestorTotalLabel);
        }
        if (descriptionCountLabel != null)
        {
            // The bonus value is printed as it is, followed by a percent sign.
            descriptionCountLabel.text = Bonus + "%";
        }
    }

    /// <summary>
    /// Deducts only when the balance covers the value, and a spend that leaves exactly zero is
    /// allowed. Otherwise it returns false and changes nothing.
    /// </summary>
    public bool RemoveInvestors(double value)
    {
        if (CurrentInvestorTotal >= value)
        {
            CurrentInvestorTotal -= value;
            if (onSharesRemoved != null)
            {
                onSharesRemoved();
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Adds the item's Reward to Bonus, then asks the level-up cells to refresh, since they may
    /// display values that depend on it.
    /// </summary>
    public void UpgradeInvestorBonus(IListItem upgrade)
    {
        Bonus += upgrade.Reward;
        LevelUpObjectManager.Instance.ForceCellUpdates();
    }

    /// <summary>
    /// Spins only when asked and when the cooldown has ended, then blocks further spins and starts
    /// a new timer. This limits spins to at most one per 5 to 9 seconds.
    /// </summary>
    private void SetButtonNotification(bool show)
    {
        if(buttonNotification != null && _canDoButtonNotification && show)
        {
            buttonNotification.SetTrigger("Spin");
            _canDoButtonNotification = false;
            StartCoroutine(StartShakeTimer());
        }
    }

    private IEnumerator StartShakeTimer()
    {
        float time = UnityEngine.Random.Range(5.0f, 9.0f);
        yield return new WaitForSeconds(time);
        _canDoButtonNotification = true;
    }

    /// <summary>
    /// Walks the items in list order and shows the first cellAmountToShow unpurchased investors.
    /// For example, with a limit of 15 and 3 purchased items among the first 18, those 15
    /// unpurchased cells show and every later one is hidden. Each assignment to CanBeShown
    /// activates or deactivates the cell immediately.
    /// </summary>
    public void SetCellsToShow()
    {
        if (listController != null &&
             listController.Items != null)
        {
            int cellsToShow = cellAmountToShow;
            List<IListItem> investorItems = listController.Items;
            if (investorItems != null)
            {
                for (int i = 0; i < investorItems.Count; i++)
                {
                    if(investorItems[i] is InvestorObjectController)
                    {
                        InvestorObjectController item = investorItems[i] as InvestorObjectController;
                        if (!item.IsPurchased && cellsToShow > 0)
                        {
                            item.CanBeShown = true;
                            --cellsToShow;
                        }
                        else
                        {
                            item.CanBeShown = false;
                        }
                    }
                }
            }
        }
    }
	#endregion
}
#endregion
