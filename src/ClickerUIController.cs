using UnityEngine;
using System.Collections.Generic;
using MelriLor.Analytics.Events;

/// <summary>
/// Drives the bottom-menu screens, the buy multiplier, the cash labels, the Android back key and
/// the unlock tutorials.
/// </summary>
public class ClickerUIController : MonoBehaviour {

// Screens
public GameObject welcomeBackObject;
public GameObject iapStoreObject;
public GameObject statsPage;
public enum ClickerButtonType 
{
    AdBoost,
    Upgrades,
    Perks,
    Shop,
}

//VIEWS
public UILabel buyMultiplierLabel;
public UILabel mainCashLabel;

//to support cash decimal places
public UILabel suffixCashLabel;

public UILabel adBoostTime;
public UILabel boostLabel;

public UIAtlas tapInterface;
public UIAtlas tapInterface2;

//to support Avatars in the Stats
public GameObject avatar;

//to show when the user has seen the stats and quests for the first time
public bool HasSeenStats
{
    get;
    set;
}

// ScreenGroup Management
public List<GameObject> screens;
public List<ClickerButtonColor> buttonColors;
public List<GameObject> multiButtonLights; 


// We track the current active screen and button
private GameObject _currentActiveScreen;
private ClickerButtonColor _currentActiveButton;

// A scaler for the avatar on the stats page
private TweenScale avatarScaler;

// Buy Multipliers

// Used to control the buy multipliers with the button
private List<int> BuyMultipliers = new List<int>() { 1, 10, 50 };
private int _currentMultiplierIndex;
public int GetBuyMulitiplierValue
{
    get
    {
        // _currentMultiplierIndex must stay within 0..BuyMultipliers.Count-1.
        return BuyMultipliers[_currentMultiplierIndex];
    }
}

/*
 * Start - called when object is created
 */
void Start() {
    string tapInterfacePath = "tapinterfacehalf";
    string tapInterface2Path = "tapinterface2half";
    
    // The replacements are cleared and unused assets unloaded before the half-size atlases load.
    // Otherwise both texture sets would be in memory at the same time.
    tapInterface.replacement = null;
    tapInterface2.replacement = null;

    Resources.UnloadUnusedAssets();

        // Switch to the optimized textures
        GameObject tapInterfaceObject = Resources.Load(tapInterfacePath, typeof(GameObject)) as GameObject;
        // This throws if the Resources prefab is missing.
        tapInterface.replacement = tapInterfaceObject.GetComponent<UIAtlas>();
        
        GameObject tapInterface2Object = Resources.Load(tapInterface2Path, typeof(GameObject)) as GameObject;
        tapInterface2.replacement = tapInterface2Object.GetComponent<UIAtlas>();
    
    // The multipliers should always start at 1x, set up all the lights
    _currentMultiplierIndex = 0;
    SetMultiButtonLights();
    
    //Hook up buy multiple da text
    buyMultiplierLabel.text = GetBuyMulitiplierValue.ToString() + "x";

}

/*
 * Update - called every frame, used to keep view elements up to date and such
 */
void Update() {
    
    //Update cash showing cents
    ClickerHelpers.PrettyPrintDoubleWithTwoLabels(ClickerGameController.Instance.CurrentCashTotal, mainCashLabel, suffixCashLabel);
    if (mainCashLabel != null)
    {
        // The "$" is added after the formatter writes, so it does not go through the shared
        // formatter.
        mainCashLabel.text = ("$" + mainCashLabel.text);
    }

    // Update the labels concerning the adboost
    if (adBoostTime != null && boostLabel != null)
    {
        if (AdBoostManager.Instance.BoostTimeRemaining > 0)
        {
            adBoostTime.text = ClickerHelpers.DoubleToTime(AdBoostManager.Instance.BoostTimeRemaining);
            adBoostTime.gameObject.SetActive(true);
            boostLabel.gameObject.SetActive(false);
        }
        else
        {
            adBoostTime.gameObject.SetActive(false);
            boostLabel.gameObject.SetActive(true);
        }
    }
        
    // Android specific behaviors
    if (Application.platform == RuntimePlatform.Android) {
            // Hook the back key to our windowing system, unless a tutorial is showing.
            if (Input.GetKeyDown(KeyCode.Escape) && TutorialManager.Instance.CurrentTutorial == null) {
                // Back-key priority: first close a popup, then close the open screen, and only
                // quit when nothing is open.
                if (PopupDialog.Instance.IsDialogShowing())
                {
                    PopupDialog.Instance.OnClickNo();
                }
                else if (_currentActiveScreen != null)
                {
                    OnClickCloseUI(null);
                }
                else
                {
                    // Or quit the game if nothing is open else
                    Application.Quit();    
                }
            }
    }
    
    // When the user has seen FTE, show them consistently to see their stats
    if (TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.FTE))
    {
        if (TutorialManager.Instance.CurrentTutorial == null)
        {
            // If we haven't seen the stats yet
            if (!HasSeenStats)
            {
                // And haven't started the functionality before
                if (avatarScaler == null)
                {
                    // Start it
                    avatarScaler = TweenScale.Begin(avatar, .5f, new Vector3(0.165f, 0.165f, 0.165f));
                    avatarScaler.method = UITweener.Method.EaseInOut;
                    avatarScaler.style = UITweener.Style.PingPong;
                }
            }
        }
    }

    //check if need to show the tutorials for the bottom buttons
    UpdateBottomButtons();
    
    //Cash Lerping
    LerpCash();
}

/*
 * OnClickOpenUI
 * 
 * When a UI button is clicked, the button will call this function.  It in turn handles
 * finding the other button (if already on) resetting it to the 'off' state, and turning
 * the new button to the 'on' state.  It will also show and hide the proper screen.  If
 * the incoming sender is the same as the currently active one, it will just close the
 * current window, so we execute the same code.
 */
public void OnClickOpenUI(GameObject sender, ClickerButtonColor buttonColor) {
    
    //If in tutorial, tapping extra buttons is unsupported. 
    if (TutorialManager.Instance.IsFTEActive)
    {
        // Returns before any state changes, so screens stay as they are during the first-time
        // tutorial.
        return;
    }

    // Turn off all buttons if they're on and hide all screens
    ScreenNormalizer();
    
    // If the sender is the same window that's already on, shut it off
    if (sender == _currentActiveScreen) {
        // Hide all buttons
        _currentActiveButton = null;
        _currentActiveScreen = null;
    }
    // Otherwise, we need to change the windows/buttons
    else {
        // Show only the window and set the current handle
        ShowUIElement(sender, true);

        // Store the provided button, then change that button's state
        _currentActiveButton = buttonColor;
        ChangeButtonImage();
    }

    // The first visit to stats is saved so the avatar prompt does not come back.
    if (sender == statsPage && !HasSeenStats)
    {
        HasSeenStats = true;
        if (avatarScaler != null)
            avatarScaler.enabled = false;
        ClickerGameController.Instance.SaveData();
    }

}

/*
 *OnClickCloseUI - Invoked by the close button to dismiss the currently open screen
*/
public void OnClickCloseUI(GameObject sender) {

    ScreenNormalizer();
    _currentActiveButton = null;
    _currentActiveScreen = null;

}

/*
 * ShowUIElement
 * 
 * Show or hide a GameObject element, and display show/hide the window and clear the current active one
 * 
 * GameObject - object to show/hide
 * bool - true = show, false = hide
 */
private void ShowUIElement (GameObject sender, bool show) {
    if (sender != null) {
        sender.SetActive(show);
        SetActiveScreen(sender);
        
        // Call particular functions for certain windows, if appropriate
        if (sender == iapStoreObject && show) {
            //before showing the mini-store, show any IAP tutorial if user has not bought IAP
            if (!ClickerGameController.Instance.HasBoughtGold && !TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.IapSale))
            {
                TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.IapSale, true, true, true);
            }
            showIAPStore();
        } else {
            // Any screen with an AdBoostController refills the ad cache when it opens and no ads
            // are ready.
            AdBoostController abc = sender.GetComponent<AdBoostController>();
            if (abc != null && show)
            {
                //preload another ad
                if(!ClickerAds.HasAdsAvailable()) 
                    ClickerAds.CacheAds();
            }
        }
    }
}

/*
 * SetActiveScreen - keeps track of the current active UI screen
 */
private void SetActiveScreen(GameObject screen) {
    if (screen.activeSelf) {
        _currentActiveScreen = screen;
    } else {
        _currentActiveScreen = null;
    }
}

public void showWelcomeBack() {
    if (welcomeBackObject != null) {
        welcomeBackObject.GetComponent<WelcomeBackController>().Init();
    }
}

public void showIAPStore() {
    if (iapStoreObject != null) {
        iapStoreObject.GetComponent<IAPStoreController>().Show();
    }
}

/*
 * Button Management 
 */
public void OnClickBuyMultiplier() {
    
    //If in tutorial, tapping extra buttons is unsupported. 
    if (TutorialManager.Instance.IsFTEActive)
    {
        return;
    }
    
    // The index cycles 0, 1, 2, 0, giving 1x, 10x, 50x, 1x.
    _currentMultiplierIndex = (_currentMultiplierIndex + 1 < BuyMultipliers.Count) ? _currentMultiplierIndex + 1 : 0;
    SetMultiButtonLights();
    if (buyMultiplierLabel != null) {
        buyMultiplierLabel.text = GetBuyMulitiplierValue.ToString() + "x";            
    }
    ClickerGameController.Instance.PurchaseMulitplier = GetBuyMulitiplierValue;    
}


/*
 *ChangeButtonState - flip the current active button to its opposite state and store in the correct var
 */
private void ChangeButtonImage() {
    
    if (_currentActiveButton != null) {
        _currentActiveButton.ChangeButtonState();
    }
}

public void Reset() {
    _currentMultiplierIndex = 0;
    SetMultiButtonLights();
    if (buyMultiplierLabel != null) {
        buyMultiplierLabel.text = GetBuyMulitiplierValue.ToString() + "x";            
    }
    ClickerGameController.Instance.PurchaseMulitplier = GetBuyMulitiplierValue;    
}

// Turn everything off, period.
private void ScreenNormalizer() {
    if (screens != null) {
        for (int i = 0; i < screens.Count; i++) {
            // A null entry in screens would throw here.
            screens[i].SetActive(false);
        }
    }
    
    if (buttonColors != null) {
        for (int i = 0; i < buttonColors.Count; i++) {
            buttonColors[i].ForceOff();
        }
    }
}

/*
 * Miscellaneous 
 */

private void LerpCash() {
    // Then lets animate the number going up the screen
    if (ClickerGameController.Instance.CurrentCashTotal < ClickerGameController.Instance.CurrentCashLerpTotal) {
    
        // Current increment
        ClickerGameController.Instance.CurrentCashTotal = DoubleLerp(ClickerGameController.Instance.CurrentCashTotal, ClickerGameController.Instance.CurrentCashLerpTotal, 0.02);
    }
}

    // Linearly lerps from startValue to endValue by speed
    private double DoubleLerp(double startvalue, double endValue, double speed) {
        return startvalue + ((endValue - startvalue) * speed);
    }

//show the tutorial introducing each bottom button once its unlock condition is met
private void UpdateBottomButtons() {
    // Only one tutorial is raised per frame, in unlock order. Later tutorials wait until the
    // earlier ones are seen.
    if (!TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.PreWheel) && LevelUpObjectManager.Instance.GamesUnlocked >= 3) 
    {
            TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.PreWheel, true, false, true);
    }
    else if (!TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.PreUpgrades) && ClickerGameController.Instance.CurrentCashTotal >= 250000) 
    {
            TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.PreUpgrades, true, false, true);
    }
    else if (!TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.PrePerks) && ClickerGameController.Instance.LifeTimeEarnings >= 100000000)
    {
            TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.PrePerks, true, false, true);
    }
    else if (!TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.PreShop) && ClickerGameController.Instance.LifeTimeEarnings >= 500000000)
    {
            TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.PreShop, true, false, true);
    }
}
    
//display tapped button
public void DisplayBottomButton(ClickerUIController.ClickerButtonType type) {
    GameObject btnObj = null;
    switch (type)
    {
        case ClickerButtonType.AdBoost:
            // Indexes 0-3 must match the button type order. A list shorter than four throws.
            if (buttonColors != null && buttonColors[0] != null)
            {
                btnObj = buttonColors[0].gameObject;
            }
            break;
        case ClickerButtonType.Upgrades:
            if (buttonColors != null && buttonColors[1] != null)
            {
                btnObj = buttonColors[1].gameObject;
            }
            break;
        case ClickerButtonType.Perks:
            if (buttonColors != null && buttonColors[2] != null)
            {
                btnObj = buttonColors[2].gameObject;
            }
            break;
        case ClickerButtonType.Shop:
            if (buttonColors != null && buttonColors[3] != null)
            {
                btnObj = buttonColors[3].gameObject;
            }
            break;
    }
    
    if (btnObj != null)
    {
        btnObj.SetActive(true);
        // Scale starts at zero so the enabled TweenScale grows the button in.
        btnObj.transform.localScale = Vector3.zero;
        TweenScale t = btnObj.GetComponent<TweenScale>();
        if (t != null)
        {
            t.enabled = true;
        }
    }
}
    
/// <summary>
/// Each bottom button is shown only after its unlock tutorial has been seen. This uses the same
/// indices as DisplayBottomButton.
/// </summary>
public void SetBottomButtons() {
    if (buttonColors != null) {
        if (buttonColors[0] != null) {
            buttonColors[0].gameObject.SetActive(TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.PreWheel));    
        }
        if (buttonColors[1] != null) {
            buttonColors[1].gameObject.SetActive(TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.PreUpgrades));    
        }
        if (buttonColors[2] != null) {
            buttonColors[2].gameObject.SetActive(TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.PrePerks));    
        }
        if (buttonColors[3] != null) {
            buttonColors[3].gameObject.SetActive(TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.PreShop));    
        }   
    }
}
    
private void SetMultiButtonLights() {
    if (multiButtonLights != null) {
        for (int i = 0; i < multiButtonLights.Count; i++) {
            // Only the light at the current multiplier index is lit. The lights list is expected
            // to match BuyMultipliers by index.
            multiButtonLights[i].SetActive(i == _currentMultiplierIndex);
        }
    }
}
}
