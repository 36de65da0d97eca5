/*
 * Rebuilds the gold store grid from IAPStoreManager's item lists, one prefab instance per item.
 * Show activates the panel and registers it with the manager, whose biller-ready callback calls
 * UpdateIAP again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IAPStoreController : MonoBehaviour 
{
	public UIGrid grid;

	void Start () 
	{
		if(grid == null)
		{
			grid = transform.FindChild("Grid").GetComponent<UIGrid>();
		}
	}

	void Update () 
	{	
	}

    private void OnEnable()
    {
        // Re-localizes every child label each time the panel is enabled.
        UILocalize[] local = this.GetComponentsInChildren<UILocalize>();
        foreach (UILocalize item in local)
        {
            item.OnLocalize();
        }
    }

	public void Show()
	{
		this.gameObject.SetActive(true);

		// Registering lets the manager disable this controller during a purchase and re-enable it
		// on the result.
		IAPStoreManager.Instance.IAPStoreController = this;

		UpdateIAP();
	}

	public void UpdateIAP()
	{
		if(grid != null)
		{
			//First lets destroy all prior purchase items
			foreach (Transform child in grid.transform)
			{
				// Destroyed children remain until the end of the frame, which is why Reposition
				// waits for it before laying out the grid.
				Destroy(child.gameObject);
			}

			List<PurchasableItem> items;
			//If the player has not brought first time yet, only show those first time things.
			if (ClickerGameController.Instance.HasBoughtGold)
			{
				 items = IAPStoreManager.Instance.PurchasableItems;
			}
			else
			{
	        	items = IAPStoreManager.Instance.FirstTimePurchasableItems;
			}

			//Now lets put up our new ones
			GameObject objectResource = Resources.Load("IAPPurchaseObject") as GameObject;
			// With the prefab missing, the grid is left empty.
			if(objectResource != null)
			{
				for(int i = 0; i < items.Count; i++)
				{
					GameObject item = GameObject.Instantiate(objectResource) as GameObject;
					if(item != null)
					{
						ClickerHelpers.AttachObjectToObject(item, grid.gameObject, true, true, true);
						IAPPurchaseObjectController purchasable = item.GetComponent<IAPPurchaseObjectController>();
						purchasable.SetData(items[i]);			
					}
				}
			}
		}

		StartCoroutine(Reposition());
	}

	public void OnClickCloseIAPStore(GameObject sender)
	{	
		this.gameObject.SetActive(false);
	}

	private IEnumerator Reposition()
	{
		yield return new WaitForEndOfFrame();
		grid.Reposition();
	}
}
