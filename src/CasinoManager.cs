using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the casino pages in page order, hands each its Casino from the casinos table and keeps
/// the bought flags for the save.
/// </summary>
public class CasinoManager : MonoBehaviour
{
	public ItemListController listController;
	public List<CasinoController> casinoControllers;
	public CasinoUISelector casinoSelector;

	private static CasinoManager _instance;
	public static CasinoManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<CasinoManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Row i of the table goes to the page i; rows beyond the page count only fill the list.
	/// </summary>
	public void Setup(List<object> gameData)
	{
		if (listController != null)
		{
			listController.SetupListCells(gameData, ItemListController.CellType.CasinoObject);
		}

		if (gameData != null && casinoControllers != null)
		{
			for (int i = 0; i < casinoControllers.Count && i < gameData.Count; i++)
			{
				casinoControllers[i].Casino = new Casino(gameData[i] as Dictionary<string, object>);
			}
		}
	}

	/// <summary>
	/// The bought flag of each casino, keyed by its ObjectId.
	/// </summary>
	public Dictionary<string, object> ToDictionary()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		foreach (CasinoController controller in casinoControllers)
		{
			if (controller.Casino != null && controller.Casino.ObjectId != null)
			{
				data[controller.Casino.ObjectId] = controller.Casino.IsPurchased;
			}
		}
		return data;
	}

	public void FromDictionary(Dictionary<string, object> data)
	{
		object value = null;
		foreach (CasinoController controller in casinoControllers)
		{
			if (controller.Casino != null && controller.Casino.ObjectId != null && data.TryGetValue(controller.Casino.ObjectId, out value))
			{
				controller.Casino.IsPurchased = Convert.ToBoolean(value);
			}
		}
	}

	/// <summary>
	/// After a share sale every casino locks again except the free one, and the pages go back to
	/// the first.
	/// </summary>
	public void Reset()
	{
		foreach (CasinoController controller in casinoControllers)
		{
			if (controller.Casino != null)
			{
				controller.Casino.IsPurchased = false;
			}
		}

		if (casinoSelector != null)
		{
			casinoSelector.ResetToStartingPosition();
		}
	}
}
