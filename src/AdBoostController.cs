using UnityEngine;

/// <summary>
/// The ad boost screen: watching a video to its end spins the wheel, whose prize becomes the
/// profit multiplier for a while.
/// </summary>
public class AdBoostController : MonoBehaviour
{
	public SpinWheel spinWheel;
	public UILabel boostTimeLabel;

	void Update()
	{
		if (boostTimeLabel != null)
		{
			boostTimeLabel.text = ClickerHelpers.DoubleToTime(AdBoostManager.Instance.BoostTimeRemaining);
		}
	}

	/// <summary>
	/// Called by the watch button.
	/// </summary>
	public void OnWatchAd()
	{
		if (!ClickerAds.HasAdsAvailable())
		{
			string title = LocalizationManager.Instance.GetLocalizedText("Dialog_No_Video_Title", "No Videos");
			string description = LocalizationManager.Instance.GetLocalizedText("Dialog_No_Video_Description", "There are no videos available right now. Please try again later.");
			PopupDialog.Instance.ShowInfoDialog(title, description, null, null, true);
			ClickerAds.CacheAds();
			return;
		}

		AdBoostManager.Instance.ShowedAd = true;
		ClickerAds.ShowAd(OnAdFinished);
	}

	private void OnAdFinished(bool awardUser)
	{
		if (awardUser)
		{
			if (spinWheel != null)
			{
				spinWheel.DoSpin();
			}
			ClickerAnalytics.Instance.RecordWheelSpin();
		}
		else
		{
			AdBoostManager.Instance.ShowedAd = false;
		}
	}
}
