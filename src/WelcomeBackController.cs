using UnityEngine;

public class WelcomeBackController : MonoBehaviour 
{
    //Constant values
    private static int WELCOME_BACK_TIMEOUT = 3*60;  //Length of time in seconds since last session before welcome back screen displays.
    private static int WELCOME_BACK_MIN_CASH = 10;   //Minimum amount of cash earned while offline to display the welcome back screen.

    public UILabel offlineTimeLabel;
    public UILabel earnedAmountLabel;

    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {        
    }
    
    void OnEnable()
    {
        // Refreshes localized child labels each time the screen opens.
        UILocalize[] localizers = GetComponentsInChildren<UILocalize>();
        
        foreach (UILocalize localize in localizers)
        {
            localize.OnLocalize();
        }
    }

    public void Init()
    {
        ClickerGameController GC = ClickerGameController.Instance;
        double timeSince = GC.SecondsSinceLastSave();
        double amountEarned = GC.EarningsSinceLastSave(true);

        // Offline earnings are always added, even when the screen is not shown.
        GC.AddCash(amountEarned, true);

        // Skipped when away for under 180 seconds, when under 10 was earned, right after an ad, or
        // during a tutorial.
        if (timeSince < WELCOME_BACK_TIMEOUT || amountEarned < WELCOME_BACK_MIN_CASH || AdBoostManager.Instance.ShowedAd || TutorialManager.Instance.CurrentTutorial != null)
        {
            AdBoostManager.Instance.ShowedAd = false;
            return;
        }

        string offlineText = LocalizationManager.Instance.GetLocalizedText("Welcome_Back_Description", "You were offline for {0} and earned");

        offlineText = string.Format(offlineText, ClickerHelpers.DoubleToTimeLongVersion((float)timeSince));
        offlineTimeLabel.text = offlineText;
        earnedAmountLabel.text = ClickerHelpers.FormatCost(amountEarned, ClickerConstants.CashType.Money, 2);

        gameObject.SetActive(true);
    }
}
