/*
 * Owns the upgrade shop list: it fills the list from game data through the list controller, saves
 * and restores each upgrade's purchased flag, and limits how many unpurchased upgrades are
 * visible. Update checks every frame for an affordable upgrade. Once a random 2 to 4 second
 * cooldown has elapsed, it triggers the shop button's "Spin" animation. Upgrade cells report
 * purchases here, and they are forwarded to the game controller, with analytics only for live
 * purchases.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class UpgradesManager : MonoBehaviour
{
    //Singleton management
    private static UpgradesManager _instance;

    public ItemListController listController;
    public Animator buttonNotification;

    /// <summary>
    /// This is the maximum number of unpurchased upgrades that SetCellsToShow marks as showable.
    /// </summary>
    public int cellAmountToShow = 15;

    /// <summary>
    /// This cooldown flag is false at start, set true when StartShakeTimer finishes, and cleared
    /// each time the spin fires.
    /// </summary>
    private bool _canDoButtonNotification = false;

    void Start()
    {
        StartCoroutine(StartShakeTimer());
    }

    void Update()
    {
        if (listController != null && listController.Items != null)
        {
            List<UpgradesObjectController> list = listController.Items.ConvertAll<UpgradesObjectController>(i => i as UpgradesObjectController);

            // Finds the first upgrade that is both affordable and unpurchased; any match requests
            // the notification.
            UpgradesObjectController controller = list.Find(item => item.IsAvailableForPurchase());

            SetButtonNotification(controller != null);
        }
    }

    /// <summary>
    /// Each item writes its entry into "RegularUpgrades", keyed by its ObjectId. The key is omitted
    /// when the list has no items.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
        Dictionary<string, object> statsDict = new Dictionary<string, object>();

        if (listController != null && listController.Items != null)
        {
            List<IListItem> list = listController.Items;
            Dictionary<string, object> ulDict = new Dictionary<string, object>();

            for (int i = 0; i < list.Count; i++)
            {
                list[i].ToDictionary(ulDict);
            }

            statsDict.Add("RegularUpgrades", ulDict);
        }

        return statsDict;
    }

    public void FromDictionary(Dictionary<string, object> data)
    {
        object regularUpgrades = null;

        if (data.TryGetValue("RegularUpgrades", out regularUpgrades))
        {
            Dictionary<string, object> dict = regularUpgrades as Dictionary<string, object>;

            if (dict != null && listController != null && listController.Items != null)
            {
                List<IListItem> list = listController.Items;

                foreach (KeyValuePair<string, object> kvp in dict)
                {
                    // Saved entries are matched by ObjectId and unknown keys are ignored.
                    // Restoring a purchased upgrade calls back into UpgradePurchased with
                    // prePurchased set to true.
                    IListItem listItem = list.Find(item => kvp.Key == item.ObjectId);

                    if (listItem != null)
                    {
                        listItem.FromDictionary(kvp.Value as Dictionary<string, object>);
                    }
                }
            }
        }
    }

    public static UpgradesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType<UpgradesManager>();
            }

            return _instance;
        }
    }

    public void Setup(List<object> gameData)
    {
        if (listController != null)
        {
            listController.SetupListCells(gameData, ItemListController.CellType.UpgradePurchaseObject);
        }
    }

    public void Reset()
    {
        if (listController != null)
        {
            listController.ResetListCells(false);
        }
    }

    /// <summary>
    /// prePurchased is true for upgrades restored from a save, so analytics report only live
    /// purchases. The reported position is 1-based, so the third item in the list is reported as 3.
    /// </summary>
    public void UpgradePurchased(IListItem upgrade, bool prePurchased = false)
    {
        ClickerGameController.Instance.UpgradePurchased(upgrade, prePurchased); 

        if (prePurchased == false && listController != null && listController.Items != null)
        {
            int index = listController.Items.IndexOf(upgrade);

            if (index >= 0)
            {
                ClickerAnalytics.Instance.ReportUpgradeShopPurchase(index + 1);
            }
        }
    }

    /// <summary>
    /// Walks the list in order and marks the first cellAmountToShow unpurchased upgrades as
    /// showable, hiding the rest. With 20 items where items 0 to 2 are purchased, items 3 to 17 are
    /// shown and items 18 and 19 are hidden.
    /// </summary>
    public void SetCellsToShow()
    {
        if (listController != null && listController.Items != null)
        {
            int subtractor = cellAmountToShow;

            List<IListItem> list = listController.Items;

            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] is UpgradesObjectController)
                    {
                        UpgradesObjectController upgrade = list[i] as UpgradesObjectController;

                        if (upgrade.IsPurchased == false && subtractor > 0)
                        {
                            upgrade.CanBeShown = true;
                            subtractor--;
                        }
                        else
                        {
                            upgrade.CanBeShown = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fires only when the button's parent is active, the cooldown has elapsed and show is true,
    /// then restarts the cooldown. Passing false changes nothing.
    /// </summary>
    void SetButtonNotification(bool show)
    {
        if (buttonNotification != null && buttonNotification.transform.parent.gameObject.activeSelf && _canDoButtonNotification && show)
        {
            buttonNotification.SetTrigger("Spin");
            _canDoButtonNotification = false;
            StartCoroutine(StartShakeTimer());
        }
    }

    IEnumerator StartShakeTimer()
    {
        float time = UnityEngine.Random.Range(2f, 4f);
        yield return new WaitForSeconds(time);
        _canDoButtonNotification = true;
    }
}
