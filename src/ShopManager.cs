/*
 * Keeps the count of purchased multipliers, saved and restored through ToDictionary and
 * FromDictionary, and derives the shop multiplier shown each frame; every change raises
 * onMultiplierChanged. It also hands shop list data to the list controller and forwards each
 * purchase animation to its popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopManager : MonoBehaviour {
    public delegate void MultiplierChanged();
    public event MultiplierChanged onMultiplierChanged;

    public ItemListController listController;

    public UILabel mulitplierLabel;
    public Animator textAnimator;

    public PurchasePopups skipPopup;
    public PurchasePopups multiPopup;

    public PurchasePopups wheelPopup;
    public PurchasePopups sharePopup;

    private double _multipliersPurchased;
    public double MultipliersPurchased {
        get { return _multipliersPurchased; }
        // Private, so only MultiplierPurchased and FromDictionary change the count, and both go
        // through this setter and its event.
        private set {
            _multipliersPurchased = value;

            if (onMultiplierChanged != null)
                onMultiplierChanged();
        }
    }
    /// <summary>
    /// Linear, not compounding: 0 purchases give 1, 1 gives 3 and 2 give 6. The count is converted
    /// to float before multiplying.
    /// </summary>
    public double ShopMultiplier { get { return _multipliersPurchased > 0 ? (3f * System.Convert.ToSingle(_multipliersPurchased)) : 1; } }
    

    private static ShopManager _instance;
    public static ShopManager Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType<ShopManager>();
            }
            return _instance;
        }
    }

    void Start() {
        
    }

    void Update() {
        if (mulitplierLabel != null) {
            // Below one purchase the label reads "1x"; with two purchases it reads "6x".
            mulitplierLabel.text = MultipliersPurchased >= 1 ? ShopMultiplier.ToString() + "x" : "1x";
        }
    }

    public Dictionary<string, object> ToDictionary() {
        return new Dictionary<string,object>() {
            {
                "MultipliersPurchased", MultipliersPurchased
            }
        };
    }

    public void FromDictionary(Dictionary<string, object> data) {
        object objectValue = null;

        // A missing key leaves the count unchanged and raises no event.
        if (data.TryGetValue("MultipliersPurchased", out objectValue))
            MultipliersPurchased = JSONTools.ReadDouble(objectValue);
    }

    public void Setup(List<object> gameData) {
        if (this.listController != null) {
            this.listController.SetupListCells(gameData, ItemListController.CellType.ShopObject);
        }
    }

    public void MultiplierPurchased() {
        MultipliersPurchased++;

        if (this.textAnimator != null) {
            this.textAnimator.SetTrigger("grow");
        }
    }

    public void StartDaySkipAnimation(double amount) {
        if (skipPopup != null) {
            skipPopup.BeginAnimation(amount);
        }
    }

    public void StartMultiplierAnimation() {
        if (multiPopup != null) {
            // The multiplier and wheel popups never read the amount, so 0 is passed.
            multiPopup.BeginAnimation(0);
        }
    }

    public void StartWheelAnimation() {
        if (wheelPopup != null) {
            wheelPopup.BeginAnimation(0);
        }
    }

    public void StartSharesAnimation(double amount) {
        if (sharePopup != null) {
            sharePopup.BeginAnimation(amount);
        }
    }
}
