/*
 * Runs the life of one fairie present on a purchased object: a hidden wait, a timed window in
 * which it is shown and can be tapped, then a short prize display before it removes itself.
 * FairieManager creates each present, ticks it from its own Update and routes taps to it by
 * object. Destroy hides the visuals and asks the manager to drop the present, which also frees the
 * object for a new one.
 */
using UnityEngine;

public class FairiePresent
{
	private float _currentTimer = 0f;
	private float _prizeTimer = 0f;
	private ClickerConstants.Prize _currentPrize;
	private float _prizeReward;
	private bool _prizeEnabled = false;
	private bool _prizeReceived = false;
	private bool _stop = false;
	private bool _firstPresent;
	private float _waitTime = 10f; //Amount of time till fairie disappears
	private float _resetTime = 3f; //Amount of time when prize is shown

	public FairiePresent(LevelupObjectController objectForPrize, ClickerConstants.Prize prize, float reward, float prizeTimer, float waitTime, bool firstPresent = false)
	{
		this.ObjectForPrize = objectForPrize;
		this._currentPrize = prize;
		this._prizeReward = reward;
		this._prizeTimer = prizeTimer;
		this._waitTime = waitTime;
		this._firstPresent = firstPresent;
	}

    public LevelupObjectController ObjectForPrize { get; private set;}

	public void Update()
	{
		//Dont process anything if we are stopping
		if (_stop)
			return;

        if (!_prizeEnabled && !_prizeReceived)
        {
            // Advances by the frame time, as the manager calls this once per frame.
            _currentTimer += Time.deltaTime;
            // A first present shows at once, ignoring its timer.
            if (_currentTimer >= _prizeTimer || _firstPresent)
            {
                EnablePrizeVisual();
            }
        }

		// The tap window is timed only for later presents, so a first present stays on screen
		// until it is tapped.
		if (_prizeEnabled && !_firstPresent)
		{
			_currentTimer += Time.deltaTime;
			if (_currentTimer >= _waitTime)
			{
				Destroy();
			}
		}

		// After a tap, the prize label stays for _resetTime, three seconds by default, before the
		// present removes itself.
		if (_prizeReceived)
		{
			_currentTimer += Time.deltaTime;
			if (_currentTimer >= _resetTime)
			{
				Destroy();
			}
		}
	}

	public void Stop()
	{
		// Setting _stop first keeps any further Update calls from acting on a present that is
		// being torn down.
		_stop = true;
		Destroy();
	}

    public void OnTapPrize()
    {
        if (ObjectForPrize != null)
        {
			// Force gold fairie if first time: only show once
			if (TutorialManager.Instance.IsPreTutorialsComplete() && !ClickerGameController.Instance.HasFreeFairyGold)
			{
				_currentPrize = ClickerConstants.Prize.Gold;
				_prizeReward = 1;
				ClickerGameController.Instance.HasFreeFairyGold = true;
			}

			SoundManager.Instance.PlaySoundType(ClickerSound.fairieGift, 1f);
			FairieParticles particle = ObjectForPrize.presentObject.transform.parent.GetComponent<FairieParticles>();

			// Reward, label and effect are all applied only when the present's parent carries
			// FairieParticles.
			if (particle != null)
			{
				if (_currentPrize == ClickerConstants.Prize.Cash)
				{
					// Cash is the reward multiplier times the income per second of all games, e.g.
					// 200 per second at 0.1 gives 20.
					double cash = LevelUpObjectManager.Instance.TotalValuePerSecondForAllGames() * _prizeReward;
                    ClickerGameController.Instance.AddCash(cash);

					ObjectForPrize.presentLabel.text = "+ $" + ClickerHelpers.PrettyPrintDouble(cash) ;
					particle.PlayCashParticle();
				}
				else if (_currentPrize == ClickerConstants.Prize.Shares)
				{
					double shares = InvestorManager.Instance.CurrentInvestorTotal * _prizeReward;
					// Shares are never below one: an investor total of 10 at 0.05 gives 0.5,
					// raised to 1.
					shares = shares > 1 ? shares : 1;
					InvestorManager.Instance.AddSharesBonus(shares);

					ObjectForPrize.presentLabel.text = "+ " + ClickerHelpers.PrettyPrintDouble(shares) + " " + LocalizationManager.Instance.GetLocalizedText("Fairie_ShareBonus", "Shares");
					particle.PlayShareParticle();
				}
				else if (_currentPrize == ClickerConstants.Prize.Gold)
				{
					ClickerGameController.Instance.AddGold(_prizeReward);

					ObjectForPrize.presentLabel.text = "+ " + _prizeReward + " " + LocalizationManager.Instance.GetLocalizedText("Fairie_GoldBonus", "Gold");
					particle.PlayGoldParticle();
				}
			}

			//Lets hide the present and show the prize!
			ShowCurrentPrizeObject(false);
			ShowCurrentPrizeLabel(true);

			//Reset the timer
			this._currentTimer = 0f;
			// Setting _prizeReceived moves Update into the display phase, counting _resetTime from
			// the zeroed timer; clearing _prizeEnabled stops the tap-window timeout.
			this._prizeReceived = true;
			this._prizeEnabled = false;
            ClickerGameController.Instance.SaveData();
        }
    }

	private void ShowCurrentPrizeObject(bool show)
	{
		ObjectForPrize.presentObject.SetActive(show);
	}

	private void ShowCurrentPrizeLabel(bool show)
	{
		if (show)
		{
			// The scale tween is rewound and re-enabled so the label's pop plays on every reveal.
			TweenScale tween = ObjectForPrize.presentLabel.GetComponent<TweenScale>();
			if (tween != null)
			{
				tween.ResetToBeginning();
				tween.enabled = true;
			}
		}

		ObjectForPrize.presentLabel.gameObject.SetActive(show);
	}

	private void EnablePrizeVisual()
	{
		// Zeroing the timer makes the tap window count from the moment the present appears.
		this._currentTimer = 0f;
		this._prizeEnabled = true;

		// Lets show the right object
		if (ObjectForPrize != null)
		{
			ShowCurrentPrizeObject(true);

			// Lets localize the sparkles and localize
			if (ObjectForPrize.presentObject != null)
			{
				// Calling OnLocalize refreshes the localized text inside the present each time it
				// is shown.
				UILocalize local = ObjectForPrize.presentObject.GetComponentInChildren<UILocalize>();
				if (local != null)
				{
					local.OnLocalize();
				}
			}
		}
	}

	private void Destroy()
	{
		ShowCurrentPrizeObject(false);
		ShowCurrentPrizeLabel(false);

		FairieManager.Instance.RemovePresent(this);
	}
}
