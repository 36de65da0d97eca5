using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the profit multiplier won on the wheel and the time left on it. Every machine's payout
/// is multiplied by CurrentMultiplier until the boost runs out.
/// </summary>
public class AdBoostManager : MonoBehaviour
{
	public delegate void MultiplierChanged();
	public event MultiplierChanged onMultiplierChanged;

	private double _multiplier = 1;

	private static AdBoostManager _instance;
	public static AdBoostManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<AdBoostManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Seconds left on the boost; 0 when no boost is running.
	/// </summary>
	public double BoostTimeRemaining { get; private set; }

	public double CurrentMultiplier
	{
		get { return BoostTimeRemaining > 0 ? _multiplier : 1; }
	}

	public bool HasSpunWheelOnce { get; set; }

	/// <summary>
	/// Set while a video ad is on screen, so returning from it shows no welcome back screen.
	/// </summary>
	public bool ShowedAd { get; set; }

	void Update()
	{
		if (BoostTimeRemaining > 0)
		{
			BoostTimeRemaining -= Time.deltaTime;
			if (BoostTimeRemaining <= 0)
			{
				EndBoost();
			}
		}
	}

	/// <summary>
	/// Starts a fresh boost of the configured length, replacing any running one.
	/// </summary>
	public void SetMultiplier(int value)
	{
		_multiplier = value;
		BoostTimeRemaining = SettingsManager.Instance.AdBoostExpirationMinutes * 60;
		MultiplierUpdated();
	}

	private void EndBoost()
	{
		BoostTimeRemaining = 0;
		_multiplier = 1;
		MultiplierUpdated();
	}

	private void MultiplierUpdated()
	{
		if (onMultiplierChanged != null)
			onMultiplierChanged();
	}

	/// <summary>
	/// The save time is kept so the time spent away is taken off the boost on load.
	/// </summary>
	public Dictionary<string, object> ToDictionary()
	{
		return new Dictionary<string, object>()
		{
			{ "Multiplier", _multiplier },
			{ "BoostTimeRemaining", BoostTimeRemaining },
			{ "HasSpunWheelOnce", HasSpunWheelOnce },
			{ "SaveTime", DateTime.UtcNow.ToString("o") }
		};
	}

	public void FromDictionary(Dictionary<string, object> data)
	{
		object value = null;
		if (data.TryGetValue("HasSpunWheelOnce", out value))
			HasSpunWheelOnce = Convert.ToBoolean(value);

		if (data.TryGetValue("Multiplier", out value))
			_multiplier = JSONTools.ReadDouble(value);

		if (data.TryGetValue("BoostTimeRemaining", out value))
		{
			double remaining = JSONTools.ReadDouble(value);
			DateTime saveTime;
			if (data.TryGetValue("SaveTime", out value) && DateTime.TryParse(value.ToString(), null, System.Globalization.DateTimeStyles.RoundtripKind, out saveTime))
				remaining -= (DateTime.UtcNow - saveTime).TotalSeconds;

			BoostTimeRemaining = remaining;
			if (remaining <= 0)
				EndBoost();
			else
				MultiplierUpdated();
		}
	}
}
