using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the machine lists (one per casino page, in page order), the game levels, and the
/// multipliers that upgrades and perks give the machines.
/// </summary>
public class LevelUpObjectManager : MonoBehaviour
{
	#region FIELDS
	public List<ItemListController> listControllers;

	public delegate void DataUpdate();
	public event DataUpdate onDataUpdate;

	private static LevelUpObjectManager _instance;
	private List<GameLevel> _gameLevels = new List<GameLevel>();
	// Keyed by topic and upgrade type, e.g. "Machine_Speed".
	private Dictionary<string, double> _multipliers = new Dictionary<string, double>();
	#endregion

	#region GETTERS / SETTERS
	public static LevelUpObjectManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<LevelUpObjectManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Every machine of every casino, in page order.
	/// </summary>
	public List<LevelupObjectController> Machines
	{
		get
		{
			List<LevelupObjectController> machines = new List<LevelupObjectController>();
			if (listControllers != null)
			{
				foreach (ItemListController list in listControllers)
				{
					machines.AddRange(list.Items.ConvertAll(item => item as LevelupObjectController));
				}
			}
			return machines;
		}
	}

	public int GamesUnlocked
	{
		get { return Machines.FindAll(machine => machine.IsPurchased).Count; }
	}
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// Each machine row names its casino's ObjectId under "Casino"; a page shows the rows of the
	/// casino its CasinoController holds, so CasinoManager.Setup must run first.
	/// </summary>
	public void Setup(List<object> machineData, List<object> levelData)
	{
		_gameLevels = new List<GameLevel>();
		for (int i = 0; i < levelData.Count; i++)
		{
			_gameLevels.Add(new GameLevel(levelData[i] as Dictionary<string, object>));
		}

		foreach (ItemListController list in listControllers)
		{
			string casinoId = list.GetComponent<CasinoController>().Casino.ObjectId;
			List<object> rows = machineData.FindAll(row => casinoId.Equals((row as Dictionary<string, object>)["Casino"]));
			list.SetupListCells(rows, ItemListController.CellType.LevelupObject);
		}
	}

	public Dictionary<string, object> ToDictionary()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		foreach (LevelupObjectController machine in Machines)
		{
			machine.ToDictionary(data);
		}
		return data;
	}

	/// <summary>
	/// Every machine loads, a machine missing from the data as a new one, so each gets its levels.
	/// </summary>
	public void FromDictionary(Dictionary<string, object> data)
	{
		foreach (LevelupObjectController machine in Machines)
		{
			object saved = null;
			data.TryGetValue(machine.ObjectId, out saved);
			machine.FromDictionary(saved as Dictionary<string, object> ?? new Dictionary<string, object>());
		}
	}

	/// <summary>
	/// After a share sale: no upgrades, every machine new, and the first machine given back.
	/// </summary>
	public void Reset()
	{
		_multipliers.Clear();
		foreach (LevelupObjectController machine in Machines)
		{
			machine.ResetData();
			machine.FromDictionary(new Dictionary<string, object>());
		}
		Machines[0].PrePurchaseSetup();
		ForceCellUpdates();
	}

	/// <summary>
	/// Speed multiplies (from 1) since it divides the cycle time; Game adds units and Profit adds
	/// percent (from 0).
	/// </summary>
	public void AddUpgrade(ClickerConstants.TopicType topic, ClickerConstants.UpgradeType type, double amount)
	{
		string key = topic + "_" + type;
		double current = StoredMultiplier(key, type);
		_multipliers[key] = type == ClickerConstants.UpgradeType.Speed ? current * amount : current + amount;
		ForceCellUpdates();
	}

	public double GetMultiplierForTypes(ClickerConstants.TopicType topic, ClickerConstants.UpgradeType type)
	{
		double own = StoredMultiplier(topic + "_" + type, type);
		double all = StoredMultiplier(ClickerConstants.TopicType.All + "_" + type, type);
		return type == ClickerConstants.UpgradeType.Speed ? own * all : own + all;
	}

	/// <summary>
	/// The levels above current that count units reach, lowest first.
	/// </summary>
	public List<GameLevel> GetGameLevel(int count, GameLevel current)
	{
		return _gameLevels.FindAll(level => level.level > current.level && level.xp <= count);
	}

	/// <summary>
	/// Every level that count units reach, level 0 first.
	/// </summary>
	public List<GameLevel> GetAllGameLevels(int count)
	{
		List<GameLevel> levels = _gameLevels.FindAll(level => level.xp <= count);
		if (levels.Count == 0)
		{
			levels.Add(new GameLevel());
		}
		return levels;
	}

	public void ForceCellUpdates()
	{
		if (onDataUpdate != null)
		{
			onDataUpdate();
		}
	}

	/// <summary>
	/// A random bought machine that is not in excluded; null when there is none.
	/// </summary>
	public LevelupObjectController GetRandomPurchasedObjectController(List<LevelupObjectController> excluded)
	{
		List<LevelupObjectController> machines = Machines.FindAll(machine => machine.IsPurchased && !excluded.Contains(machine));
		return machines.Count > 0 ? machines[Random.Range(0, machines.Count)] : null;
	}

	public double TotalValuePerSecondForAllGames()
	{
		double total = 0;
		foreach (LevelupObjectController machine in Machines.FindAll(machine => machine.IsPurchased))
		{
			total += machine.ValuePerSecond;
		}
		return total;
	}

	/// <summary>
	/// What all bought machines earn in seconds: whole cycles only, or with the started one.
	/// </summary>
	public double AmountEarned(double seconds, bool includeRemainder)
	{
		double total = 0;
		foreach (LevelupObjectController machine in Machines)
		{
			total += machine.AmountEarned(seconds, includeRemainder);
		}
		return total;
	}
	#endregion

	#region PRIVATE_METHODS
	private double StoredMultiplier(string key, ClickerConstants.UpgradeType type)
	{
		double value;
		if (_multipliers.TryGetValue(key, out value))
		{
			return value;
		}
		return type == ClickerConstants.UpgradeType.Speed ? 1 : 0;
	}
	#endregion
}
