/*
 * Builds a scrolling list of cells. CreateCells instantiates, once, the Resources prefab named
 * after itemType. SetupListCells then fills each cell from the matching data entry in a way that
 * depends on the cell type and publishes the result as Items, which the managers read. Grid layout
 * is deferred to the end of the frame by a coroutine and runs only while the object is active and
 * enabled. The cell type also picks which tutorial Start shows.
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
public class ItemListController : MonoBehaviour
{
	#region FIELDS
    /// <summary>
    /// The enum value's name doubles as the Resources prefab name that CreateCells loads.
    /// </summary>
    public CellType itemType;
    public UIGrid grid;
    /// <summary>
    /// When true, CreateCells adds a label cell to the grid before the item cells.
    /// </summary>
    public bool hasDescriptionCell = false;

    private UIGrid _gridComponent;
    /// <summary>
    /// Created by the first CreateCells call. Null means no cells have been built yet.
    /// </summary>
    private List<GameObject> _cells;
    private List<IListItem> _items;
	#endregion

	#region GETTERS & SETTERS

    /// <summary>
    /// The getter creates an empty list on demand, so it never returns null, even after null is
    /// assigned.
    /// </summary>
    public List<IListItem> Items
    {
        get
        {
            if (_items == null)
            {
                _items = new List<IListItem>();
            }
            return _items;
        }
        set { _items = value; }
    }
	#endregion


	#region OnGUI
	#endregion

	#region EVENTS
	#endregion

	#region UNITY_CALLBACKS
    public virtual void Start ()
    {
        if (grid == null)
        {
            // Used only when no grid was assigned in the inspector; it looks for a direct child
            // named "Grid".
            grid = transform.FindChild("Grid").GetComponent<UIGrid>();
        }
        if (itemType == CellType.UpgradePurchaseObject)
        {
            TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.Upgrades, true, true, true);
        }
        else if (itemType == CellType.InvestorPurchaseObject)
        {
            TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.Shares, true, true, true);
        }
	}
	
	// Update is called once per frame
	public virtual void Update () 
    {
	}
	#endregion

	#region PUBLIC_METHODS
    /// <summary>
    /// Only the first call builds anything, because later calls find _cells already set. If the
    /// prefab is missing, _cells stays an empty list and the setup routines produce no items.
    /// </summary>
    private void CreateCells(int cellCount)
    {
        if (_cells == null && grid != null)
        {
            _cells = new List<GameObject>();
            if (hasDescriptionCell)
            {
                CreateDescriptionCell();
            }
            GameObject prefab = Resources.Load(itemType.ToString()) as GameObject;

            if (prefab != null)
            {
                for (int i = 0; i < cellCount; i++)
                {
                    GameObject newCell = (GameObject)Instantiate(prefab);
                    if (newCell != null)
                    {
                        ClickerHelpers.AttachObjectToObject(newCell, grid.gameObject);
                        _cells.Add(newCell);
                    }
                }
            }

            if(grid != null)
            {
                grid.Reposition();
            }
        }
    }

    /// <summary>
    /// The label is not added to _cells, so the setup and reset loops skip it. Its text is fixed
    /// and not localized here.
    /// </summary>
    private void CreateDescriptionCell()
    {
        GameObject prefab = Resources.Load("UpgradeDescriptionLabel") as GameObject;

        if (prefab != null)
        {
            GameObject newCell = (GameObject)Instantiate(prefab);
            if (newCell != null)
            {
                ClickerHelpers.AttachObjectToObject(newCell, grid.gameObject);
                UILabel label = newCell.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = "You have to spend money to make money!";
                }
            }
        }
    }

    /// <summary>
    /// cType picks the setup routine, while itemType already picked the prefab. The cell count is
    /// taken from the size of the data list.
    /// </summary>
    public void SetupListCells(List<object> data, CellType cType)
    {
        CreateCells(data.Count);

        switch (cType)
        {
            case CellType.CasinoObject:
                SetupCasinoObjectCells(data);
                break;
            case CellType.LevelupObject:
                SetupLevelObjectCells(data);
                break;
            case CellType.UpgradePurchaseObject:
                SetupUpgradeObjectCells(data);
                break;
            case CellType.InvestorPurchaseObject:
                SetupInvestorObjectCells(data);
                break;
            case CellType.ShopObject:
                SetupShopObjectCells(data);
                break;
        }
    }

    /// <summary>
    /// Calls ResetData on every cell that has an IListItem, then repositions at the end of the
    /// frame. Passing true also moves the scroll view back to its start.
    /// </summary>
    public void ResetListCells(bool reset = false)
    {
        if (_cells != null)
        {
            for (int i = 0; i < _cells.Count; i++)
            {
                IListItem a = _cells[i].GetComponent(typeof(IListItem)) as IListItem;
                if (a != null)
                {
                    a.ResetData();
                }
            }
        }
        if (isActiveAndEnabled)
        {
            StartCoroutine(GridReposition(reset));
        }
    }

    /// <summary>
    /// Cells are paired with data entries by index. A null entry, or a cell with no IListItem, is
    /// left out of Items, so Items can be shorter than the cell list. An entry that is not a
    /// dictionary is still added, but no data is set on it. The other setup routines follow the
    /// same pattern.
    /// </summary>
    private void SetupCasinoObjectCells(List<object> data)
    {
        Debug.Log("Setting up casino cells");
        if (_cells != null && data != null)
        {
            List<IListItem> items = new List<IListItem>();
            for (int i = 0; i < _cells.Count; i++)
            {
                IListItem a = _cells[i].GetComponent(typeof(IListItem)) as IListItem;
                if (a != null &&
                    data[i] != null)
                {
                    Dictionary<string, object> dictData = data[i] as Dictionary<string, object>;
                    if (dictData != null)
                    {
                        a.SetData(dictData);
                    }
                    items.Add(a);
                }
            }
            Items = items;
        }
    }

    private void SetupLevelObjectCells(List<object> data)
    {
        if (_cells != null && data != null)
        {
            List<IListItem> items = new List<IListItem>();
            for (int i = 0; i < _cells.Count; i++)
            {
                IListItem a = _cells[i].GetComponent(typeof(IListItem)) as IListItem;
                if (a != null &&
                    data[i] != null)
                {
                    Dictionary<string, object> dictData = data[i] as Dictionary<string, object>;
                    if (dictData != null)
                    {
                        a.SetData(dictData);
                    }
                    items.Add(a);
                }
            }
            Items = items;
        }
    }

    private void SetupUpgradeObjectCells(List<object> data)
    {
        if (_cells != null && data != null)
        {
            List<IListItem> items = new List<IListItem>();
            for (int i = 0; i < _cells.Count; i++)
            {
                IListItem a = _cells[i].GetComponent(typeof(IListItem)) as IListItem;
                if (a != null &&
                    data[i] != null)
                {
                    Dictionary<string, object> dictData = data[i] as Dictionary<string, object>;
                    if (dictData != null)
                    {
                        a.SetData(dictData);
                    }
                    items.Add(a);
                }
            }
            Items = items;
        }
    }
    
    /// <summary>
    /// Investor cells receive a new Investor built from the dictionary instead of SetData. An entry
    /// that is not a dictionary leaves Investor unset.
    /// </summary>
    private void SetupInvestorObjectCells(List<object> data)
    {
        if (_cells != null && data != null)
        {
            List<IListItem> items = new List<IListItem>();
            for (int i = 0; i < _cells.Count; i++)
            {
                IListItem a = _cells[i].GetComponent(typeof(IListItem)) as IListItem;
                if (a != null &&
                    data[i] != null)
                {
                    InvestorObjectController purchaseObject = a as InvestorObjectController;
                    Dictionary<string, object> dictData = data[i] as Dictionary<string,object>;
                    if (dictData != null)
                    {
                        purchaseObject.Investor = new Investor(dictData);
                    }
                    items.Add(a);
                }
            }
            Items = items;
        }
    }

    private void SetupShopObjectCells(List<object> data)
    {
        if (_cells != null && data != null)
        {
            List<IListItem> items = new List<IListItem>();
            for (int i = 0; i < _cells.Count; i++)
            {
                IListItem a = _cells[i].GetComponent(typeof(IListItem)) as IListItem;
                if (a != null &&
                    data[i] != null)
                {
                    Dictionary<string, object> dictData = data[i] as Dictionary<string, object>;
                    if (dictData != null)
                    {
                        a.SetData(dictData);
                    }
                    items.Add(a);
                }
            }
            Items = items;
            // After the items are built, shop-specific visibility is applied.
            ShopListUpdate();
        }
    }

    /// <summary>
    /// Skipped while the object is inactive, because Unity cannot start a coroutine on an inactive
    /// object.
    /// </summary>
    public void UpdateGrid(bool reset = false)
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(GridReposition(reset));
        }
    }
    
    private IEnumerator GridReposition(bool reset = false)
    {
        // Waiting until the end of the frame lets cells that were activated or deactivated this
        // frame be included in the layout.
        yield return new WaitForEndOfFrame();
        if (grid != null)
        {
            if (reset)
            {
                // The reset requires a UIScrollView on the grid's object.
                grid.GetComponent<UIScrollView>().ResetPosition();
            }
            grid.Reposition();
            grid.repositionNow = true;
        }
    }

    /// <summary>
    /// Upgrade lists return to the top each time they are shown. Every child UILocalize then
    /// reapplies its text, so a language change made while the list was hidden appears on display.
    /// </summary>
    private void OnEnable()
    {
        if (itemType == CellType.UpgradePurchaseObject)
        {
            UpdateGrid(true);
        }

        UILocalize[] local = GetComponentsInChildren<UILocalize>();
        foreach (UILocalize loc in local)
        {
            loc.OnLocalize();
        }
    }
    #endregion

    /// <summary>
    /// TimeWarp1 is always hidden, and Wheel4x shows only until the 4x wheel has been bought. The
    /// grid is repositioned afterwards to close the gaps.
    /// </summary>
    public void ShopListUpdate()
    {
        ShopObjectController timeWarp1Item = Items.Find(item => item.ObjectId == "TimeWarp1") as ShopObjectController;
        ShopObjectController wheel4xItem = Items.Find(item => item.ObjectId == "Wheel4x") as ShopObjectController;
        if (timeWarp1Item != null)
        {
            timeWarp1Item.gameObject.SetActive(false);
        }
        if (wheel4xItem != null)
        {
            wheel4xItem.gameObject.SetActive(!ClickerGameController.Instance.HasBought4xWheel);
        }

        UpdateGrid();
    }

	#region PRIVATE_METHODS
    #endregion
	#region DESTROY
	#endregion

	#region EVENT_HANDLERS
	#endregion

	#region COROUTINES
	#endregion

	#region OTHER_CLASSES
    #region CellType
    /// <summary>
    /// Each name must match a prefab name under Resources, because CreateCells loads the prefab by
    /// this name.
    /// </summary>
    public enum CellType
    {
        LevelupObject,
        UpgradePurchaseObject,
        InvestorPurchaseObject,
        ShopObject,
        CasinoObject
    }
    #endregion
	#endregion
}
#endregion
