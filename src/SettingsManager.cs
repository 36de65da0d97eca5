/*
 * Holds server-tunable values with built-in defaults: refresh interval, ad boost lifetime, four
 * ad-network switches and the starting investor bonus. Setup overwrites them from a list of
 * Setting/Value entries. Names it does not know are ignored, and a later entry for the same name
 * wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsManager : MonoBehaviour {
    private static SettingsManager _instance;
    public static SettingsManager Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType<SettingsManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Defaults apply until Setup sees a matching entry; no property has a setter, so Setup is the
    /// only way to change these values.
    /// </summary>
    private int _parseRefreshMinutes = 10;
    public int ParseRefreshMinutes { get { return _parseRefreshMinutes; } }

    private int _adBoostExpirationMinutes = 120;
    public int AdBoostExpirationMinutes { get { return _adBoostExpirationMinutes; } }

    private bool _unityAdsEnabled = true;
    public bool UnityAdsEnabled { get { return _unityAdsEnabled; } }

    private bool _flurryAdsEnabled = true;
    public bool FlurryAdsEnabled { get { return _flurryAdsEnabled; } }

    private bool _chartboostAdsEnabled = true;
    public bool ChartboostAdsEnabled { get { return _chartboostAdsEnabled; } }

	private bool _adColonyAdsEnabled = true;
	public bool AdColonyAdsEnabled { get { return _adColonyAdsEnabled; } }

    private float _startingInvestorBonus = 2f;
    public float StartingInvestorBonus { get { return _startingInvestorBonus; } }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// A null list leaves every default in place.
    /// </summary>
    public void Setup(List<object> gameData) {
        if (gameData != null) {
            for (int i = 0; i < gameData.Count; i++) {
                Dictionary<string, object> data = gameData[i] as Dictionary<string , object>;

                // Entries lacking either key are skipped without error.
                if (data.ContainsKey("Setting") && data.ContainsKey("Value")) {
                    string setting = data["Setting"].ToString();

                    // Names are matched exactly and case-sensitively, so "parse_refresh_minutes"
                    // would be ignored.
                    if (setting.Equals("PARSE_REFRESH_MINUTES")) {
                        _parseRefreshMinutes = JSONTools.ReadInt(data["Value"]);
                    }

                    if (setting.Equals("UNITY_ADS_ENABLED")) {
                        // Convert.ToBoolean accepts a bool, a "true"/"false" string in any case,
                        // or a number where any non-zero value is true; any other string throws
                        // FormatException.
                        _unityAdsEnabled = System.Convert.ToBoolean(data["Value"]);
                    }

                    if (setting.Equals("FLURRY_ADS_ENABLED")) {
                        _flurryAdsEnabled = System.Convert.ToBoolean(data["Value"]);
                    }

                    if (setting.Equals("CHARTBOOST_ADS_ENABLED")) {
                        _chartboostAdsEnabled = System.Convert.ToBoolean(data["Value"]);
                    }

                    if (setting.Equals("ADCOLONY_ADS_ENABLED")) {
                        _adColonyAdsEnabled = System.Convert.ToBoolean(data["Value"]);
                    }

                    if (setting.Equals("AD_BOOST_EXPIRATION_MIN")) {
                        _adBoostExpirationMinutes = JSONTools.ReadInt(data["Value"]);
                    }

                    // The bonus is pushed into InvestorManager at once instead of waiting to be
                    // read.
                    if (setting.Equals("INITIAL_SHARE_BONUS")) {
                        // Kept in the field as well, so StartingInvestorBonus reports the same
                        // value that InvestorManager received.
                        _startingInvestorBonus = JSONTools.ReadFloat(data["Value"]);
                        InvestorManager.Instance.Bonus = _startingInvestorBonus;
                    }
                }
            }
        }
    }

}
