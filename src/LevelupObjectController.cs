/*
 * Drives one purchasable, self-running money machine in a clicker game: it is bought and upgraded
 * with cash from ClickerGameController and pays out ModifiedValue once per cycle of CurrentTimer
 * seconds. SetData loads static settings, and FromDictionary/ToDictionary restore and save
 * progress. Update polls affordability and advances the cycle through ShowCellProgress, while the
 * ClickTimer coroutine and the frame-based _waitTimer check share the cycle state, so whichever
 * finishes first pays. Each purchase raises the unit price by the inflation factor and may reach
 * new game levels. Each new level doubles speed through UpgradeTopic, may add a bonus, and updates
 * the stars and XP bar.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using System.Linq;


public class LevelupObjectController : MonoBehaviour, IListItem
{
	#region attributes
	/// <summary>
	/// Cycle length in seconds below which the machine counts as super speed: the slider stays
	/// full, the countdown is hidden, the UV animation runs and the value label shows money per
	/// second.
	/// </summary>
	private const float SliderThreshold = 0.5f;
	/// <summary>
	/// True while a ClickTimer cycle is running; ClickTimer, ForceTimerComplete and
	/// ProgressComplete set and clear it.
	/// </summary>
	private bool _inProgress;
	/// <summary>
	/// Seconds elapsed in the current cycle, advanced by Update through ShowCellProgress and reset
	/// to 0 by ProgressComplete; it is also saved so a partial cycle survives a reload.
	/// </summary>
	private double _waitTimer = 0;
	/// <summary>
	/// How long the next ClickTimer coroutine waits: a full CurrentTimer normally, or only the
	/// remaining time after a speed upgrade.
	/// </summary>
	private double _sliderTimer = 0;
	/// <summary>
	/// Price of the last unit bought, the base from which SetCostBasedOnBuyMulitplier builds the
	/// next price.
	/// </summary>
	private double _currentBasePrice = 0;
	/// <summary>
	/// Unit price reached after the quantity currently offered is bought; a successful purchase
	/// copies it into _currentBasePrice.
	/// </summary>
	private double _storedPrice = 0;
	//only move this if you also move it in the ClickerGameController:CreateDefaultData
	public string purchaseableImageName = "progressbargoldbutton";
	
	public GameObject unpurchasedView;
	public GameObject purchasedView;
	public UISlider sliderComponent;
	public UILabel timerLabel;
	public UILabel levelLabel;
	public UISprite purchaseableImage;
	
	public UILabel purchasedTitleLabel;
	public UILabel purchasedCountLabel;
	public UILabel purchasedValueLabel;
	public UILabel purchasedPriceLabel;
	public UILabel unpurchasedTitleLabel;
	public UILabel unpurchasedCostLabel;
	
	public UISprite mainImageSprite;
	public UISprite unpurchasedImageSprite;
	
	//game progress
	public UISprite progressImageSprite;
	public UISprite progressButtonImageSprite;
	public AnimateUV uvAnimator;
	public List<UISprite> stars;
	
	public UISlider xpSlider;
	
	public UILabel buyMultiplierLabel;
	
	public ParticleSystem cashParticle;
	
	public GameObject presentObject;
    public UILabel presentLabel;
    public GameObject speedIncreaseObject;
	
	public GameObject finalParticle;
	
	public GameObject forcePopupObject;
	public UILabel forcePopupTitle;
	public UILabel forcePopupData;
	
	/// <summary>
	/// Always true here, so cycles start by themselves in ShowCellProgress and OnManualSelect never
	/// starts one.
	/// </summary>
	private bool _isAutomatic = true;

	private CasinoController _casinoController;
	private TweenScale unpurchasedScaler;
	private TweenScale purchaseScaler;
	
	private double _startingPrice;
	public double StartingPrice 
	{ 
		get 
		{
			if (_casinoController != null)
			{
				return _startingPrice;
			}
			return _startingPrice;
		} 
		
		set { _startingPrice = value; }
		
	}
	
	private double _startingTimer;
	private double _startingValue;
	public double StartingValue 
	{
		get 
		{
			if (_casinoController != null)
			{
				return _startingValue;
			}
			return _startingValue;
		}
		
		set { _startingValue = value; }
	}
	
	//game machine related data
	private double _inflation = 0;
	private bool _isPurchaseable = false;
	/// <summary>
	/// Only a change of value updates the button sprite, so Update can assign this every frame
	/// without redrawing it.
	/// </summary>
	public bool IsPurchaseable
    {
        get 
		{ 
			return _isPurchaseable; 
		}
        set
        {
            if (value != _isPurchaseable)
            {
                this.ShowPurchaseableImage(value);
            }
            _isPurchaseable = value;
        }
    }
	
	private double _currentCount = 0;
	/// <summary>
	/// Reads return the stored count plus the Game-type level-up amount for this topic, but writes
	/// store the raw count and refresh the labels. Purchases therefore add to _currentCount, not to
	/// CurrentCount, so the bonus is never written into the saved count.
	/// </summary>
	public double CurrentCount 
	{ 
		get 
		{ 
			return _currentCount + LevelUpObjectManager.Instance.GetMultiplierForTypes(ItemTopic, ClickerConstants.UpgradeType.Game);   
		} 
		set
		{
			this._currentCount = value;
			UpdateDisplayData();
		}
	}
	
	private double _currentTimer = 0;
	/// <summary>
	/// Effective cycle length: the raw base seconds, divided by 2^doublings and by the Speed
	/// level-up multiplier. For example, 6 s with two doublings and a multiplier of 1 gives 6 / 4 =
	/// 1.5 s. The setter stores raw seconds.
	/// </summary>
	private double CurrentTimer 
	{ 
		get 
		{ 
			return (this._currentTimer / ModifiedTime) / LevelUpObjectManager.Instance.GetMultiplierForTypes(ItemTopic, ClickerConstants.UpgradeType.Speed);   
		} 
		set
		{
			this._currentTimer = value;
		}
	}
	
	private double _currentPrice;
	private double CurrentPrice 
	{
		get
		{
			return _currentPrice;
		}
		set
		{
			_currentPrice = value; 
		}
	}
	
	/// <summary>
	/// Unmodified payout per cycle: 5 per unit with 20 units gives 100.
	/// </summary>
	private double CurrentValue
	{
		get
		{
			return this.StartingValue * this.CurrentCount;
		}
	}
	
	/// <summary>
	/// Payout per cycle after every multiplier. The Profit level-up amount and the investor
	/// modifier are percentages applied as (p / 100) + 1 and only when positive, so a profit of 50
	/// multiplies by 1.5 and a value of 0 leaves the payout unchanged.
	/// </summary>
	private double ModifiedValue
	{
		get
		{
			double modifier = 1;
			modifier *= AdBoostManager.Instance.CurrentMultiplier;
			modifier *= ShopManager.Instance.ShopMultiplier;
			modifier *= this.ValueModifier;
			double levelUpMultiplier = LevelUpObjectManager.Instance.GetMultiplierForTypes(ItemTopic, ClickerConstants.UpgradeType.Profit);
			if (levelUpMultiplier > 0)
			{
				modifier *= (levelUpMultiplier / 100) + 1;
			}
			double invModifier = InvestorManager.Instance.InvestorModifier;
			if(invModifier > 0)
			{
				modifier *= (invModifier/100) + 1;
			}
			
			return this.CurrentValue * modifier;
		}
	}
	
	
	private double _valueModifier = 1;
	private double ValueModifier 
	{
		get 
		{
			return _valueModifier;
		}
		set
		{
			_valueModifier = value;
			
		}
	}
	
	private double _modifiedTime = 0;
	private double ModifiedTime 
	{
		get 
		{
			// _modifiedTime counts speed doublings, so each increment halves CurrentTimer.
			// UpgradeTopic adds log2 of the value it is passed for Speed: 2 adds one doubling,
			// 1/2 takes one away.
			return Mathf.Pow(2, (float)this._modifiedTime);
		}
		set
		{
			_modifiedTime = value;
		}
	}
    #endregion attributes

    #region properties

    /// <summary>
    /// Payout per cycle over cycle length: 100 per cycle every 0.25 s is 400 per second.
    /// </summary>
    public double ValuePerSecond
    {
        get 
		{ 
			return this.ModifiedValue / this.CurrentTimer;
		}
    }

    public string ObjectId { get; set; }
	
	private string _itemName;
	/// <summary>
	/// Looks up the localized name under ObjectId + "_Games", passing the raw Games name from the
	/// config as the second argument.
	/// </summary>
	public string ItemName 
	{
		get 
		{	
			return LocalizationManager.Instance.GetLocalizedText(ObjectId + "_Games", _itemName);
		}
		set 
		{
			_itemName = value;
		}
	}

	private ClickerConstants.TopicType _itemTopic;
	public ClickerConstants.TopicType ItemTopic
    {
        get { return _itemTopic; }
        set { _itemTopic = value; }
    }

	private ClickerConstants.UpgradeType _upgradeType;
	public ClickerConstants.UpgradeType UpgradeType
    {
        get { return _upgradeType; }
        set { _upgradeType = value; }
    }
	
    
    
    private ClickerConstants.CashType _cashType;
    public ClickerConstants.CashType CashType
    {
        get
        {
            return _cashType;
        }
        set
        {
            _cashType = value;
        }
    }

    private double _reward;
    public double Reward
    {
        get
        {
            return _reward;
        }
        set
        {
            _reward = value;
        }
    }

    private double _price;
    public double Price
    {
        get
        {
            return _price;
        }
        set
        {
            _price = value;
        }
    }
	
	private bool _isPurchased;
    /// <summary>
    /// Every assignment also switches between the purchased and unpurchased views.
    /// </summary>
    public bool IsPurchased
    {
        get
        {
            return _isPurchased;
        }
        set
        {
            _isPurchased = value;
			this.ShowPurchaseDisplay(_isPurchased);
        }
    }
	
	private GameLevel _currentGameLevel = new GameLevel();
	public GameLevel CurrentGameLevel 
	{
        get 
		{ 
			return _currentGameLevel; 
		}
    }

    #endregion properties

    #region public methods
	/// <summary>
	/// Applies the static config for this machine. Each key is optional and only the keys present
	/// overwrite fields, so calling it twice with partial data keeps the earlier values.
	/// </summary>
	public void SetData(Dictionary<string, object> data)
    {
		if (_casinoController == null)
		{
			// The controller also sits two levels up; it is fetched here as well as in Start so
			// SetData works whichever runs first.
			_casinoController = transform.parent.parent.GetComponent<CasinoController>();
		}
		
		
        if (data != null)
        {
			
			IDictionary<string, object> dictData = data;
			
			if (dictData.ContainsKey("ObjectId"))
            {
                this.ObjectId = dictData["ObjectId"].ToString();
            }
			if (dictData.ContainsKey("StartingPrice"))
            {
                this.StartingPrice = JSONTools.ReadDouble(dictData["StartingPrice"]);
				this._currentBasePrice = this.StartingPrice;
            }
			
			if (dictData.ContainsKey("StartingTime"))
            {
                this._startingTimer = JSONTools.ReadDouble(dictData["StartingTime"]);
				// The raw timer starts at the configured base seconds, with no doublings yet.
				this._currentTimer = this._startingTimer;
            }
			
			if (dictData.ContainsKey("StartingValue"))
            {
                this.StartingValue = JSONTools.ReadDouble(dictData["StartingValue"]);
            }
			if (dictData.ContainsKey("Inflation"))
            {
                this._inflation = JSONTools.ReadDouble(dictData["Inflation"]);
            }
			
            if (dictData.ContainsKey ("Games")) 
			{
				string name = dictData["Games"].ToString();
				this._itemName = name;
				// The Games value serves both as the fallback display name and as the topic.
				// Enum.Parse throws if the text is not a TopicType member.
				this._itemTopic = (ClickerConstants.TopicType) Enum.Parse(typeof(ClickerConstants.TopicType), name);
			}
			
			
			
			if (dictData.ContainsKey ("Image")) 
			{
				string name = dictData["Image"].ToString();
				mainImageSprite.spriteName = name;
				unpurchasedImageSprite.spriteName = name;
			}
			
        }
		// Builds the first price and refreshes the labels from the values just loaded.
		this.SetCostBasedOnBuyMulitplier(ClickerGameController.Instance.PurchaseMulitplier);
    }

    /// <summary>
    /// Resets values to the initial state of the object from the json data
    /// </summary>
    public void ResetData()
    {
		// Ends any running cycle without paying, so a reset never grants cash.
		this.ForceTimerComplete(false);
		
		this.CurrentCount = 0;
		this._currentBasePrice = this.StartingPrice;
		this.CurrentPrice = this.StartingPrice;
		this.CurrentTimer = this._startingTimer;
		this.ModifiedTime = 0;
		this.ValueModifier = 1;
		this.IsPurchased = false;
		
		this._currentGameLevel = new GameLevel();
		
		if (uvAnimator != null)
			uvAnimator.gameObject.SetActive(false);
		
		if (stars != null)
		{
			for (int i = 0; i < stars.Count; i++)
			{
				stars[i].gameObject.SetActive(false);
			}
		}
		ChangeGameLevelImage();
		UpdateXPBar();
    }

    /// <summary>
    /// Updates the UI based on the current values
    /// </summary>
    public void UpdateDisplayData()
    {
		
        if (purchasedCountLabel != null)
        {
            this.purchasedCountLabel.text = this.CurrentCount.ToString();
        }
        if (purchasedValueLabel != null)
        {
			// In super speed the label shows money per second instead of money per cycle, since
			// cycles are too short to read.
			if (this.CurrentTimer < SliderThreshold)
			{
				double perSecond = ((this.ModifiedValue) / this.CurrentTimer);
				ClickerHelpers.PrettyPrintDoubleWithLabel(perSecond, this.purchasedValueLabel, 2);
	            if (purchasedValueLabel != null)
	            {
	                purchasedValueLabel.text = "$" + purchasedValueLabel.text + "/" + LocalizationManager.Instance.GetLocalizedText("Misc_Sec", "sec");
	            }
			}
			else
			{
				ClickerHelpers.PrettyPrintDoubleWithLabel(this.ModifiedValue, this.purchasedValueLabel, 2);
	            if (purchasedValueLabel != null)
	            {
	                purchasedValueLabel.text = "$" + purchasedValueLabel.text;
	            }
			}
			
        }
        if (purchasedPriceLabel != null)
        {
			ClickerHelpers.PrettyPrintDoubleWithLabel(this.CurrentPrice, this.purchasedPriceLabel, 2);
            if (purchasedPriceLabel != null)
            {
                purchasedPriceLabel.text = "$" + purchasedPriceLabel.text;
            }
        }

        if (this.unpurchasedTitleLabel != null)
        {
            this.unpurchasedTitleLabel.text = this.ItemName;
        }
        if (this.purchasedTitleLabel != null)
        {
            this.purchasedTitleLabel.text = this.ItemName;
        }

		// The unpurchased cost label is filled without the null guard used for the other labels,
		// which suggests PrettyPrintDoubleWithLabel tolerates a missing label.
		ClickerHelpers.PrettyPrintDoubleWithLabel(this.CurrentPrice, this.unpurchasedCostLabel, 2);
        if (this.unpurchasedCostLabel != null)
        {
            this.unpurchasedCostLabel.text = "$" + this.unpurchasedCostLabel.text;
        }
        
        CheckUVAnimator();
    }
	
	void Start()
	{
		if (sliderComponent != null)
		{
			sliderComponent.value = 0;
		}
		// Takes the machine's CasinoController from the object two levels up in the hierarchy.
		_casinoController = transform.parent.parent.GetComponent<CasinoController>();
		
		if(cashParticle != null)
		{
			cashParticle.gameObject.layer = LayerMask.NameToLayer("Particle");
		}
	}

    void Awake()
    {
		// These events make the labels and price follow changes to the buy quantity, ad boosts,
		// shop and level-up multipliers, and investor shares.
		ClickerGameController.Instance.onChangePurchaseMultiplier += this.SetCostBasedOnBuyMulitplier;
		AdBoostManager.Instance.onMultiplierChanged += this.UpdateDisplayData;
		ShopManager.Instance.onMultiplierChanged += this.UpdateDisplayData;
		LevelUpObjectManager.Instance.onDataUpdate += this.UpdateDisplayData;
		InvestorManager.Instance.onSharesRemoved += this.UpdateDisplayData;
		InvestorManager.Instance.onSharesAdded += this.UpdateDisplayData;
    }
    
    // Update is called once per frame
    void Update()
    {
		if(!this.IsPurchased)
		{
			// Affordability is rechecked each frame only while unbought; for a bought machine,
			// ShowBuyMoreOption tracks the buy-more button instead.
			this.IsPurchaseable = ClickerGameController.Instance.CurrentCashTotal >= this.CurrentPrice;
		}
		
        this.ShowCellProgress();
		this.ShowBuyMoreOption();
		
		//Find first machine animation
		if (unpurchasedScaler == null && ItemTopic == ClickerConstants.TopicType.Machine && !IsPurchased && 
			TutorialManager.Instance.CurrentTutorial != null && 
			TutorialManager.Instance.CurrentTutorial.TutType == ClickerConstants.TutorialType.FTE && 
			unpurchasedView != null)
		{
			// Pulses the unpurchased view during the first-time tutorial. The null check on the
			// scaler keeps it from being started again each frame.
			unpurchasedScaler = TweenScale.Begin(unpurchasedView, 0.5f, new Vector3(0.95f, 0.95f, 0.95f));
			unpurchasedScaler.method = UITweener.Method.EaseInOut;  
			unpurchasedScaler.style = UITweener.Style.PingPong;
		}
		
		// Checked every frame, so the Games tutorial shows on the first frame that the count,
		// including level-up bonuses, reaches 25 and has not yet been seen.
		if (CurrentCount >= 25 && !TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.Games))
		{
			TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.Games, true);
		}
		
		// From level 18 on, the final particle shows and the XP bar is pinned full.
		if (finalParticle != null)
		{
			finalParticle.SetActive(this._currentGameLevel.level >= 18);
		}
		
		if (xpSlider != null && this._currentGameLevel.level >= 18)
		{
			xpSlider.value = 1;
		}
    }

    
	
	/// <summary>
    /// Converts the dat contained in the object to a dictionary
    /// </summary>
	/// <param name="data">The dictionary to attach the data to</param>
    public void ToDictionary(Dictionary<string, object> data)
    {
		// Only progress is saved; the static settings come back from SetData. The raw
		// _currentCount is stored so level-up bonuses are not saved into it.
		IDictionary<string, object> values = new Dictionary<string, object>();

		//the json data is static configuration data. we are only interested in the saved data
		values.Add("IsPurchased", this.IsPurchased);
		values.Add("CurrentCount", this._currentCount);
		values.Add("CurrentBasePrice", this._currentBasePrice);
		values.Add("CurrentValue", this.CurrentValue);
		if (this._casinoController != null && this._casinoController.Casino != null)
		{
			values.Add("Casino", this._casinoController.Casino.CasinoName);
		}
		
		
		values.Add("WaitTimer", this._waitTimer);
		
		// Dictionary.Add throws if another machine already stored the same ObjectId.
		data.Add(this.ObjectId, values);
    }

	/// <summary>
	/// Load itself based on the data from the dictionary
	/// </summary>
	/// <param name="data">The dictionary to load itself from
	/// </param>
	public void FromDictionary(Dictionary<string, object> data)
    {
		object value = null;
		if (data.TryGetValue("IsPurchased", out value))
        {
            this.IsPurchased = Convert.ToBoolean(value);
		}
		// The count must be restored before LoadGameLevels, which derives the reached levels from
		// it.
		if (data.TryGetValue("CurrentCount", out value))
        {
            this.CurrentCount = JSONTools.ReadDouble(value);
		}
		if (data.TryGetValue("CurrentBasePrice", out value))
        {
            this._currentBasePrice = JSONTools.ReadDouble(value);
		}
		
		if (data.TryGetValue("WaitTimer", out value))
        {
			this._waitTimer = JSONTools.ReadDouble(value);
		}
		
		// Base time, doublings and the value modifier are reset before LoadGameLevels, so only
		// level-derived doublings and bonuses remain after a load.
		this.CurrentTimer = _startingTimer;
		this.ModifiedTime = 0;
		this.ValueModifier = 1;
		LoadGameLevels();
		UpdateXPBar();
		
		this.SetCostBasedOnBuyMulitplier(ClickerGameController.Instance.PurchaseMulitplier);
    }
	
	/// <summary>
	/// Offline or batch earnings: total seconds over the cycle length gives the number of cycles.
	/// For 100 s at an 8 s cycle that is 12.5 cycles; without the remainder it is floored to 12
	/// payouts. An unbought machine earns 0.
	/// </summary>
	public double AmountEarned(double totalSeconds, bool includeRemainder)
	{
		if (this._isPurchased)
		{
			double cycleCount = totalSeconds / this.CurrentTimer;
			if (includeRemainder)
			{
				return cycleCount * this.ModifiedValue;
			}
            
            return System.Math.Floor(cycleCount) * this.ModifiedValue;
		}
		else
		{
			return 0;
		}
	}
	
    /// <summary>
    /// Displays an animated bar for instance to show progress on purchasable items
    /// </summary>
    void ShowCellProgress()
    {
		//if we are purchased and automatic and the cell isn't already in progress
        if (this._isPurchased && this._isAutomatic && !this._inProgress)
        {
            //show animation
            this._sliderTimer = this.CurrentTimer;
            // ClickTimer sets _inProgress before its first yield, so the next frame does not start
            // a second cycle.
            StartCoroutine("ClickTimer");
        }
        //if it is in progress - increment the timer
		if (_inProgress)
        {
            // The cycle can end here, by frame time, before the coroutine's wait runs out;
            // ForceTimerComplete stops the coroutine so only one payout happens.
            if (_waitTimer >= this.CurrentTimer)
            {
				this.ForceTimerComplete();
				return;
			}
			
			if (sliderComponent != null)
			{
				_waitTimer += Time.deltaTime;
				// _waitTimer only advances when a slider is assigned, so without one the cycle
				// ends only through ClickTimer.
				float value = (float)(_waitTimer / this.CurrentTimer);
				
				if (this.CurrentTimer < SliderThreshold)
				{
					sliderComponent.value = 1;
					if (timerLabel != null)
					{
						timerLabel.text = string.Empty;
					}
				}
				else
				{
					sliderComponent.value = value;
					if (timerLabel != null)
					{
						// Shows the remaining time plus one second: with a 10 s cycle and 3.4 s
						// elapsed, 7.6 s is passed to DoubleToTime.
						timerLabel.text = ClickerHelpers.DoubleToTime(1 + (this.CurrentTimer - _waitTimer));
					}
				}
				
			}
			else
			{
				Debug.LogWarning("LevelupObject - missing slider component");
			}
        }
    }
	
	void ShowBuyMoreOption()
	{
		
		// The button sprite name is the level's image plus a suffix, and its collider is disabled
		// while the next purchase costs more than the cash on hand.
		if (this.CurrentPrice > ClickerGameController.Instance.CurrentCashTotal)
		{
			if (progressButtonImageSprite != null)
			{
				progressButtonImageSprite.spriteName = this._currentGameLevel.image + "buttongrey";
				if (progressButtonImageSprite.transform.GetComponent<Collider>() != null)
				{
					progressButtonImageSprite.transform.GetComponent<Collider>().enabled = false;
				}
			}
		}
		else if (progressButtonImageSprite != null)
		{
			progressButtonImageSprite.spriteName = this._currentGameLevel.image+"button";
			if (progressButtonImageSprite.transform.GetComponent<Collider>() != null)
			{
				progressButtonImageSprite.transform.GetComponent<Collider>().enabled = true;
			}
		}
	}

    /// <summary>
    /// Displays the progress of a cell being completely.
    /// </summary>
    /// <returns>The timer.</returns>
    private IEnumerator ClickTimer()
    {
        // Marked before the yield, so the flag is set as soon as StartCoroutine returns.
        this._inProgress = true;

        // Waits _sliderTimer, not CurrentTimer, so a restart after a speed upgrade only waits for
        // the time left in the cycle.
        yield return new WaitForSeconds((float)this._sliderTimer);
        this.ProgressComplete();
        this._inProgress = false;

    }

	/// <summary>
	/// Ends the current cycle at once and pays unless addCash is false. Unity's StopCoroutine by
	/// name only stops coroutines started by name, which is how ClickTimer is always started here.
	/// </summary>
	private void ForceTimerComplete(bool addCash = true)
	{
		StopCoroutine("ClickTimer");
		this.ProgressComplete(addCash);
		this._inProgress = false;
	}
	
	private void ForceTimerRestart()
	{
		// Restarts only when the component is active and enabled, since Unity will not start a
		// coroutine on an inactive object.
		if (isActiveAndEnabled)
		{
			StopCoroutine("ClickTimer");
			StartCoroutine("ClickTimer");
		}
	}
	
	
    /// <summary>
    /// Called when the object is tapped. This only starts the timer when the object is not automatic
    /// </summary>
    private void OnManualSelect()
    {
		//start the coroutine when they tap the object
		if (!this._isAutomatic && !_inProgress)
        {
            StartCoroutine("ClickTimer");
        }
    }
		
	/// <summary>
    /// Called when Buy is clicked, this will purchase the cell
    /// </summary>
    public void OnPurchaseCell()
    {
		// During the first-time tutorial only the Machine topic can be bought, without the
		// affordability check; outside it the machine must be affordable. RemoveCash still has to
		// succeed either way.
		if ((TutorialManager.Instance.IsFTEActive && ItemTopic == ClickerConstants.TopicType.Machine)
			|| (!TutorialManager.Instance.IsFTEActive && this.IsPurchaseable))
		{
	        
			ClickerGameController gameController = ClickerGameController.Instance;
			bool valid = gameController.RemoveCash(this.CurrentPrice);
	        if (valid)
	        {
	            
	            this.IsPurchased = true;
				
				// Adds the selected buy quantity to the raw count; the setter refreshes the
				// labels.
				this.CurrentCount = this._currentCount + gameController.PurchaseMulitplier;
				// Must run before SetCostBasedOnBuyMulitplier, which overwrites _storedPrice at
				// its start; otherwise the base price would not advance.
				this._currentBasePrice = this._storedPrice;
				this.SetCostBasedOnBuyMulitplier(ClickerGameController.Instance.PurchaseMulitplier);
				UpdateGameLevel();
				
				if (TutorialManager.Instance.IsFTEActive && ItemTopic == ClickerConstants.TopicType.Machine)
				{
					if (unpurchasedScaler != null)
					{
						Destroy(unpurchasedScaler);
					}
					TutorialManager.Instance.TutorialAction();
					//show second animation
					if (progressButtonImageSprite != null)	
					{
						purchaseScaler = TweenScale.Begin(progressButtonImageSprite.gameObject, 0.5f, new Vector3(0.95f, 0.95f, 0.95f));
						purchaseScaler.method = UITweener.Method.EaseInOut;  
						purchaseScaler.style = UITweener.Style.PingPong;
					}
				}
				
				if (presentObject != null)
				{
					presentObject.SetActive(false);
				}
				
				// Saves progress after every successful purchase.
				gameController.SaveData();
				ClickerAnalytics.Instance.RecordTap();
				ClickerAnalytics.Instance.ReportMachineFunnel(this);
				
				
	        }
		}
    }
	
	/// <summary>
    /// Called when BuyMore is clicked, this will add more to a purchased cell
    /// </summary>
    public void OnPurchaseMore()
    {
		ClickerGameController gameController = ClickerGameController.Instance;
		
		// Checks no affordability flag and relies on RemoveCash succeeding; on failure nothing
		// changes.
		bool valid = gameController.RemoveCash(this.CurrentPrice);
        if (valid)
        {
			this.CurrentCount = this._currentCount + gameController.PurchaseMulitplier;
			this._currentBasePrice = this._storedPrice;
			this.SetCostBasedOnBuyMulitplier(ClickerGameController.Instance.PurchaseMulitplier);
			UpdateGameLevel();
			
			if (cashParticle != null)
			{
				cashParticle.Play();
			}
			
			if (TutorialManager.Instance.IsFTEActive)
			{
				TutorialManager.Instance.TutorialAction();
				if (purchaseScaler != null)
				{
					Transform scalerTransform = purchaseScaler.transform;
					purchaseScaler = null;
					scalerTransform.localScale = new Vector3(1, 1, 1);
				}
			}
			
			gameController.SaveData();
			ClickerAnalytics.Instance.RecordTap();
	        
        }
    }

    #region private methods

    /// <summary>
    /// Shows either the If value is true then shows the purchased image otherwise the unpurchased iamge
    /// </summary>
    /// <param name="show">true for if purchased</param>
    private void ShowPurchaseDisplay(bool show)
    {
        if (this.unpurchasedView != null && this.purchasedView != null)
        {
            
			unpurchasedView.SetActive(!show);
			purchasedView.SetActive(show);
			
			if (purchasedView.transform.parent.GetComponent<Collider>() != null)
			{
				purchasedView.transform.parent.GetComponent<Collider>().enabled = show;
			}
        }
    }
	
	
	/// <summary>
    /// Shows either the If value is true then shows the purchased image otherwise the unpurchased iamge
    /// </summary>
    /// <param name="show">true for if purchased</param>
    private void ShowPurchaseableImage(bool show)
    {
        if (this.purchaseableImage != null)
        {
			// Shows the configured sprite when affordable and a grey one otherwise, and enables
			// the button collider only when affordable.
			string imageName = show ? this.purchaseableImageName : "greenbuttonGrey";                    
            purchaseableImage.spriteName = imageName;
				
			if (purchaseableImage.transform.GetComponent<Collider>() != null)
			{
				purchaseableImage.transform.GetComponent<Collider>().enabled = show;
			}
			
			
			
        }
    }
	
	
    /// <summary>
    /// Finishes up a progress bar, this is normally toggled between all of them
    /// </summary>
    private void ProgressComplete(bool addCash = true)
    {
        //since its automatic once done it can start over
        this._waitTimer = 0;

        // In super speed the slider is left full instead of reset to 0, matching ShowCellProgress.
        if (this.sliderComponent != null)
        {
            //if the value is 0 the progress is complete otherwise we want to reset
            if (this.CurrentTimer < SliderThreshold)
            {
                this.sliderComponent.value = 1;
				if (this.timerLabel != null)
				{
					timerLabel.text = string.Empty;
				}
			}
            else
            {
                sliderComponent.value = 0;
            }

        }

        //give us the money
        if (addCash)
        {
            // Pays one cycle at the current ModifiedValue, so multipliers changed mid-cycle apply
            // to the whole payout.
            ClickerGameController.Instance.AddCash(this.ModifiedValue);
        }
		
    }
	
	public bool IsSuperSpeed()
	{
		return CurrentTimer < SliderThreshold;
	}
	
	/// <summary>
    /// Sets the cost based on the buy multipiler provided
    /// </summary>
    /// <param name="amount">The multiplier amount.</param>
    private void SetCostBasedOnBuyMulitplier(int amount)
    {
		// Total price of the next amount units, each one inflation factor above the last. The for
		// loop's increment adds _storedPrice after every pass, continue included. With base 10,
		// inflation 1.1 and amount 3 on a bought machine, the units cost 11, 12.1 and 13.31,
		// giving 36.41, and _storedPrice ends at 13.31. Unbought, the first unit costs the base:
		// with amount 1 that is 10.
		this._storedPrice = _currentBasePrice;
        double cost = 0;
		
		//1 - for how many times
		for (var i = 0; i < amount; i++, cost += _storedPrice)
		{
			//if not purchased we need to be one off
			if(!IsPurchased && i == 0 ) 
			{
				continue;
			}
			// Skipped for the first unit of an unbought machine, so its price is the starting
			// price.
			this._storedPrice = _storedPrice * _inflation;
			
		}
	    this.CurrentPrice = cost;
	    this.UpdateDisplayData();
		
		if (buyMultiplierLabel != null)
		{
			buyMultiplierLabel.text = "Buy " + amount + "x";
		}
    }
	
	/// <summary>
    /// Upgrades the topic
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="value">Value.</param>
    public void UpgradeTopic(ClickerConstants.UpgradeType type, double value)
    {
		switch (type)
		{
			case ClickerConstants.UpgradeType.Profit:
			{
				Debug.Log("before valueModifier: " + _valueModifier);
				_valueModifier = _valueModifier * value;
				Debug.Log("Adding value: " + value);
				Debug.Log("after valueModifier: " + _valueModifier);
				break;
			}
			case ClickerConstants.UpgradeType.Speed:
			{
				// Adds log2 of the value to the doubling count: 2 adds one doubling, 4 adds two
				// and 0.5 removes one.
				_modifiedTime += Math.Log(value, 2);
				
				CheckUVAnimator();
				if(IsPurchased)
				{
					//if we are too close to the end there is no point in updating it
					if (_waitTimer >= this.CurrentTimer)
					{
						ForceTimerComplete();
					}
					else
					{
						//otherwise we need to recalc the speed to be based on the new time
						double percent = 1 - (_waitTimer / CurrentTimer);
						// Works out to CurrentTimer minus _waitTimer: with an 8 s cycle, 3 s
						// elapsed and one doubling, the new cycle is 4 s and 1 s remains. If 5 s
						// had elapsed, the cycle ends at once instead.
						_sliderTimer = CurrentTimer * percent;
						
						// Restarts the coroutine so it waits only the remaining time. _waitTimer
						// keeps its value, so the frame-based check still ends the cycle at the
						// new length.
						ForceTimerRestart();
					}
				}
				break;
			}  
		}
		this.UpdateDisplayData();
    }
	
	/// <summary>
    /// Downgrades the topic
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="value">Value.</param>
    public void DowngradeTopic(ClickerConstants.UpgradeType type, float value)
    {
		if (type == ClickerConstants.UpgradeType.Speed)
		{
			// Speed downgrades pass a reciprocal, which the Speed branch of UpgradeTopic turns
			// into doublings taken away.
			UpgradeTopic(type, 1 / value);
		}
		else
		{
			// For other types the reciprocal reaches the Profit branch, which divides
			// _valueModifier by the value.
			UpgradeTopic(type, 1 / value);
		}
    }
	
	
	/// <summary>
	/// Marks the machine bought and adds one unit without charging cash or checking levels, then
	/// prices the next purchase.
	/// </summary>
	public void PrePurchaseSetup()
	{
		this.IsPurchased = true;
		this.CurrentCount = this._currentCount + 1;
		this.SetCostBasedOnBuyMulitplier(ClickerGameController.Instance.PurchaseMulitplier);
	}
	
    private void UpdateGameLevel()
    {
		//if all were purchased at least once
		List<GameLevel> levels = LevelUpObjectManager.Instance.GetGameLevel((int)CurrentCount, _currentGameLevel);
		// The star animation for each level in one batch is staggered by 0.1 s per index.
		float wait = 0.1f;
		for (int i = 0; i < levels.Count; i++)
		{
			GameLevel level = levels[i];
			// Each level returned for the new count is applied in order: star animation, bonus,
			// one speed doubling, analytics and the bonus text. Reaching two levels in one
			// purchase makes the machine four times faster.
			StartCoroutine(SetGameLevelImageText(level, true, wait * i));
			if(level.bonus > 1)
			{
				UpgradeTopic(level.type, level.bonus);
			}
			// Every level reached doubles the speed on top of any level bonus.
			UpgradeTopic(ClickerConstants.UpgradeType.Speed, 2); //double the speed
			ClickerAnalytics.Instance.ReportMachineLevelup(this, level);
			GameBonusAnimatedText(true);
			StartCoroutine(BonusTextTimer());
			ClickerTopBarLights.Instance.DoLightShow();
		}
		if (levels.Count > 0)
		{
			// The last level returned becomes current; an empty list leaves the level unchanged.
			_currentGameLevel = levels[levels.Count - 1];
		}
		UpdateXPBar();
    }
	
	/// <summary>
	/// Swaps the value label for the speed-increase banner while shown, restarting its scale tween
	/// from the beginning each time.
	/// </summary>
	private void GameBonusAnimatedText(bool show)
	{
		if (speedIncreaseObject != null)
		{
			TweenScale bonusScaler = speedIncreaseObject.GetComponent<TweenScale>();
			if (bonusScaler != null)
			{
				bonusScaler.ResetToBeginning();
				bonusScaler.enabled = true;
			}
			speedIncreaseObject.SetActive(show);
			if (purchasedValueLabel != null)
			{
				purchasedValueLabel.enabled = !show;
			}
		}
	}
	
	/// <summary>
	/// Hides the banner again after the delay; each level reached starts its own timer.
	/// </summary>
	private IEnumerator BonusTextTimer(float wait = 1.6f)
	{
		yield return new WaitForSeconds(wait);
		GameBonusAnimatedText(false);
	}
	
	private void LoadGameLevels()
	{
		// On load, a doubling and the level's bonus are reapplied for every reached level above 0.
		// FromDictionary resets ModifiedTime and ValueModifier first so they are not counted twice.
		List<GameLevel> levels = LevelUpObjectManager.Instance.GetAllGameLevels((int)CurrentCount);
		//iterate through all giving the bonus speeds
		for (int i = 0; i < levels.Count; i++)
		{
			GameLevel level = levels[i];
			if(level.level > 0)
			{
				if(level.bonus > 1)
				{
					UpgradeTopic(level.type, level.bonus);
				}
				UpgradeTopic(ClickerConstants.UpgradeType.Speed, 2); //double the speed
			}
		}
		
		// Expects GetAllGameLevels to return at least one level; the last entry becomes current
		// and an empty list would throw here.
		_currentGameLevel = levels[levels.Count - 1];
		ChangeGameLevelImage();
	}
	
	/// <summary>
	/// Runs after the given delay so stars for several levels appear one after another.
	/// </summary>
	private IEnumerator SetGameLevelImageText(GameLevel gamelvl, bool animate = false, float wait = 0)
	{
		yield return new WaitForSeconds(wait);
		
		if (gamelvl != null && stars != null)
		{
			// Expects starCount to be no larger than the number of star sprites.
			for (int i = 0; i < gamelvl.starCount; i++)
			{
				if (stars[i] != null)
				{
					stars[i].gameObject.SetActive(true);
				}
			}
			// A level with stars animates only its newest star, with a particle burst 0.3 s later.
			if (animate && gamelvl.starCount > 0)
			{
				Animator starAnimator = stars[gamelvl.starCount - 1].GetComponent<Animator>();
				if (starAnimator != null)
				{
					starAnimator.SetTrigger("StarGained");
					ParticleSystem starExplosion = starAnimator.GetComponentInChildren<ParticleSystem>();
					if (starExplosion != null && starExplosion != null)
					{
						starExplosion.gameObject.layer = LayerMask.NameToLayer("Particle");
						StartCoroutine(DoStarExplosion(starExplosion));
					}
				}
			}
			else if(animate)
			{
				// An animated level with no stars hides all stars, shows the Levels tutorial and
				// triggers the level bar animation.
				for (int i = 0; i < stars.Count; i++)
				{
					stars[i].gameObject.SetActive(false);
				}
				TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.Levels, false);
				
				Animator levelBarAnimator = GetComponent<Animator>();	
				if (levelBarAnimator != null)
				{
					levelBarAnimator.SetTrigger("LevelBarGrow");	
				}
			}
			else if(!animate)
			{
				ChangeGameLevelImage();
			}
		}
	}
	
	/// <summary>
	/// Repaints the level art from the current level's image name: the name itself for the progress
	/// image, plus "button" for the button and plus "star" for each star. It then turns on the
	/// first starCount stars and leaves the others as they are.
	/// </summary>
	public void ChangeGameLevelImage()
	{
		if(progressImageSprite != null)
		{
			progressImageSprite.spriteName = this._currentGameLevel.image;
		}
		
		if(progressButtonImageSprite != null)
		{
			progressButtonImageSprite.spriteName = this._currentGameLevel.image + "button";
		}
		
		if (stars != null)
		{
			//set all star sprites for level
			for (int i = 0; i < stars.Count; i++)
			{
				UISprite sprite = stars[i].GetComponent<UISprite>();
				if (sprite != null)
				{
					sprite.spriteName = this._currentGameLevel.image + "star";
				}
			}
			
			//rethrow level star counts after setting sprites
			for (int i = 0; i < this._currentGameLevel.starCount; i++)
			{
				if (stars[i] != null)
				{
					stars[i].gameObject.SetActive(true);
				}
			}
		}
	}
	
	private IEnumerator DoStarExplosion(ParticleSystem starExplosion, float wait = 0.3f)
	{
		yield return new WaitForSeconds(wait);
		if (starExplosion != null)
		{
			starExplosion.Play();
		}
	}
	
	private void UpdateXPBar()
	{
		if (xpSlider != null && _currentGameLevel != null)
		{
			// Progress within the current level: with xp 25, nextXp 50 and a count of 30, the bar
			// shows (30 − 25) / (50 − 25) = 0.2.
			float value = ((float)CurrentCount - (float)_currentGameLevel.xp) / ((float)_currentGameLevel.nextXp - (float)_currentGameLevel.xp);
			xpSlider.value = value;
		}
	}
	
	private void CheckUVAnimator()
	{
		// The UV animation only runs in super speed, with its speed set from the current cycle
		// length.
		if (CurrentTimer < SliderThreshold)
		{
			if (uvAnimator != null)
			{
				uvAnimator.setSpeed(CurrentTimer);
				uvAnimator.gameObject.SetActive(true);
			}
		}
		else
		{
			if (uvAnimator != null)
			{
				uvAnimator.gameObject.SetActive(false);
			}
		}
	}
	
	public void OnTapPrize()
	{
		FairieManager.Instance.OnTapPrize(this);
	}
	
	
	public void ShowForceTouchPopup(bool show)
	{
		if (forcePopupObject != null)
		{
			SetupForceTouchPopup();
			// Refreshes the text first, then flips the popup's current active state.
			forcePopupObject.SetActive(!forcePopupObject.activeSelf);
		}
	}
	
	private void SetupForceTouchPopup()
	{
		if (forcePopupTitle != null)
		{
			forcePopupTitle.text = ItemName;
		}
		
		if (forcePopupData != null)
		{
			int level = _currentGameLevel.level;
			if (level > 0)
			{
				// Each level doubles the speed, so the label shows 2^level. At level 3 the popup
				// reads 8x and the machine runs 8 times faster.
				int speedMultiplier = 1 << level;
				string prefix = speedMultiplier + "x ";
				forcePopupData.text = prefix + LocalizationManager.Instance.GetLocalizedText("Force_Popup_Data", "Profit Speed");
			}
			else
			{
				forcePopupData.text = LocalizationManager.Instance.GetLocalizedText("Force_Popup_NoData", "No Profit Speed");
			}
		}
	}
    #endregion private methods
    #endregion public methods
}
