using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Spawns gift presents on purchased objects while present mode is on; one present per five active
/// games, each tied to a distinct object.
/// </summary>
public class FairieManager : MonoBehaviour
{
	private float _currentTimer = 0f;
	private float _prizeTimer = 0f;
	private bool _prizeReceived = false;

	private static FairieManager _instance;
	/// <summary>
	/// Prize picked by walking cumulative percents; index order must match ClickerConstants.Prize
	/// (Cash, Shares, Gold). E.g. roll 99.7 passes 80 and 99.5, lands on Gold.
	/// </summary>
	private List<float> _prizePercents = new List<float>() { 80f, 19.5f, 0.5f }; // Three prizes cash, shares, and gold, percents add up to 100
	private float _minTime = 30f; // Min time before fairie shows up
	private float _maxTime = 60f; // Max time before fairie shows up
	private float _waitTime = 10f; // Time before fairie object disappears 
	private float _cashGranted = 0.1f; // Multiplier of the cash per second granted
	private float _sharesGranted = 0.05f; // Multiplier of the investor total granted as shares
	private float _goldGranted = 1f; // Gold granted

	private List<LevelupObjectController> _objectsForPrizes = new List<LevelupObjectController>();
	private List<FairiePresent> _fairiePresents = new List<FairiePresent>();

	public static FairieManager Instance
	{
		get	
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<FairieManager>();
			}
			
			return _instance;
		}		
	}

	public bool FairieModeActive    {        get;        private set;  } // Is present mode on

	/// <summary>
	/// Integer division drops the remainder: 4 games give 0 presents, 9 give 1, 10 give 2.
	/// </summary>
	public int GamesActive  { get; set; } // Tracks number of active games. Used to determine how many presents in the queue (5 games active = 1 present)

	public void StartFairieMode()
	{
		FairieModeActive = true;
		Setup();
	}

	public void StopFairieMode()
	{
		GamesActive = 0;
		FairieModeActive = false;

		//Lets stop all presents
		for (int i = _fairiePresents.Count - 1; i >= 0; i--)
		{
			_fairiePresents[i].Stop();
		}

		_objectsForPrizes = null;
		// Both lists are nulled here and rebuilt lazily by Setup, so Setup must run before any
		// list access.
		_fairiePresents = null;
	}
	
	public void Update()
	{
		// Runs every frame; it only tops up presents, so existing ones are kept and only missing
		// slots are filled.
		Setup();

		//Lets cycle through the presents enabling them; backwards, as an expiring present removes itself
		for (int i = _fairiePresents.Count - 1; i >= 0; i--)
		{
			_fairiePresents[i].Update();
		}
	}

	private LevelupObjectController GetNextObjectForPrize()
	{
		return LevelUpObjectManager.Instance.GetRandomPurchasedObjectController(_objectsForPrizes);
	}

	private void Setup()
	{
		if (_fairiePresents == null)
		{
			_fairiePresents = new List<FairiePresent>();
		}

		if (_objectsForPrizes == null)
		{
			_objectsForPrizes = new List<LevelupObjectController>();
		}

		//Lets cycle through the games based on games active
		int presentCount = GamesActive / 5;
		for (int i = 0; i < presentCount; i++)
		{
			// Read before ShowTutorial below, which may mark the tutorial seen; the first present
			// then shows at once and never expires.
			bool firstPresent = !TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.Present);
			TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.Present,false,false,true);

			//Check if we have a present object for this index
			if (_fairiePresents.Count <= i)
			{
				LevelupObjectController objForPrize = GetNextObjectForPrize();
				if (objForPrize != null)
				{
					// Recorded so the random pick excludes objects already holding a present.
					_objectsForPrizes.Add(objForPrize);

                    float timeForPrize = UnityEngine.Random.Range(_minTime, _maxTime);

					// Lets see what prize we are giving 
					ClickerConstants.Prize prizeForPres = ClickerConstants.Prize.Cash;
                
					// Only grant prizes if the player has completed the pre pre tutorial. We dont want to grant prizes if they dont understand what they are
					if (TutorialManager.Instance.IsPreTutorialsComplete())
					{
						float roll = UnityEngine.Random.Range(0f, 100f);
						float cumulativePercent = 0f;

						//Lets loop through the prizes and see which one this is
						for (int j = 0; j < _prizePercents.Count; j++) 
						{
							cumulativePercent += _prizePercents[j];
							// If the percents sum under 100 and the roll exceeds the total, no
							// branch matches and the prize stays Cash.
							if (roll <= cumulativePercent) 
							{
								prizeForPres = (ClickerConstants.Prize)j;
								break;
							}
						}
					}
					
					// Reward meaning depends on prize: a cash-per-second multiplier, an
					// investor-total multiplier, or a flat gold amount.
					float reward = prizeForPres == ClickerConstants.Prize.Cash ? _cashGranted : prizeForPres == ClickerConstants.Prize.Shares ? _sharesGranted : _goldGranted;

					FairiePresent fairiePresent = new FairiePresent(objForPrize, prizeForPres, reward, timeForPrize, _waitTime, firstPresent);
					_fairiePresents.Add(fairiePresent);
				}
			}
		}
	}


	/// <summary>
	/// Matches by object, so only the first present found on that object is tapped.
	/// </summary>
	public void OnTapPrize(LevelupObjectController location)
	{
        // Lets get the specific fairie for this prize
		FairiePresent curFairiePres = _fairiePresents.Find( delegate(FairiePresent item) { return item.ObjectForPrize == location; } );
		if (curFairiePres != null)
		{
			 curFairiePres.OnTapPrize();
		}
    }

	/// <summary>
	/// Called by FairiePresent when it expires, is stopped or finishes showing its prize.
	/// </summary>
	public void RemovePresent(FairiePresent present)
	{
		//Lets make room for another prize potentially
		if (present != null && present.ObjectForPrize != null)
		{
			_objectsForPrizes.Remove(present.ObjectForPrize);
		}

		//Remove the present from the list
		if (present != null)
		{
			_fairiePresents.Remove(present);
		}
	}

	/// <summary>
	/// Each entry needs "Fairie" and "Value" keys; unknown names are skipped and unset values keep
	/// their defaults.
	/// </summary>
	public void LoadFromParse(List<object> gameData)
	{
		if (gameData != null)
		{
			for (int i = 0; i < gameData.Count; i++)
			{
				Dictionary<string,object> item = gameData[i] as Dictionary<string,object>;

				if (item.ContainsKey("Fairie") && item.ContainsKey("Value"))
				{
					string fairie = item["Fairie"].ToString();

					// Check the simple variables for the fairie
					if (fairie.Equals("CashPrizePercent"))
					{
						_prizePercents[(int)ClickerConstants.Prize.Cash] = JSONTools.ReadFloat(item["Value"]);
					}
                    else if (fairie.Equals("SharePrizePercent"))
					{
						_prizePercents[(int)ClickerConstants.Prize.Shares] = JSONTools.ReadFloat(item["Value"]);
					}
                    else if (fairie.Equals("GoldPrizePercent"))
					{
						_prizePercents[(int)ClickerConstants.Prize.Gold] = JSONTools.ReadFloat(item["Value"]);
					}
                    else if (fairie.Equals("MinPrizeTime"))
					{
						_minTime = JSONTools.ReadFloat(item["Value"]);
					}
                    else if (fairie.Equals("MaxPrizeTime"))
					{
						_maxTime = JSONTools.ReadFloat(item["Value"]);
					}
                    else if (fairie.Equals("ClickTime"))
					{
						_waitTime = JSONTools.ReadFloat(item["Value"]);
					}
                    else if (fairie.Equals("CashGranted"))
					{
						_cashGranted = JSONTools.ReadFloat(item["Value"]);
					}
                    else if (fairie.Equals("SharesGranted"))
					{
						_sharesGranted = JSONTools.ReadFloat(item["Value"]);
					}
                    else if (fairie.Equals("GoldGranted"))
					{
						_goldGranted = JSONTools.ReadFloat(item["Value"]);
					}
				}
			}
		}
	}

}
