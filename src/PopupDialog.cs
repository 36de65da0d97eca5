/*
 * Drives one on-screen dialog that shows either an information message with an OK button or a
 * question with yes and no buttons. Each show call fills the labels, switches which button set is
 * visible and stores a single callback. OnClickYes runs that callback after hiding the dialog, and
 * OnClickNo hides it without running the callback. The instance is found in the scene on first
 * access and then cached.
 */
using UnityEngine;
public class PopupDialog : MonoBehaviour
{
    #region Public Variables



    public UILabel yesButtonLabel;
    public UILabel noButtonLabel;
    public UILabel okButtonLabel;
    public GameObject OKButton;
    public GameObject girlImage;
    public UILabel titleLabel;
    public UILabel messageLabel;
    public UILabel message2Label;

    public ClickerButtonSound yesButtonSound;

    #endregion

    #region Containers

    public GameObject dialogScreen;
    public GameObject yesNoButtons;

    #endregion

    #region Singleton
    private static PopupDialog _instance;

    public static PopupDialog Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PopupDialog>();
            }
            return _instance;
        }
    }
    #endregion

    #region Delegates
    public delegate void objectDelegate();
    /// <summary>
    /// Holds at most one callback, because each show call assigns it rather than adding to it;
    /// HideDialog clears it.
    /// </summary>
    event objectDelegate OnClickOk;
    #endregion


    /// <summary>
    /// Hiding at start keeps the dialog off screen until a show call activates it.
    /// </summary>
    void Start()
    {
        HideDialog();
    }
    #region Popup For Main UI and Tournament UI

    /// <summary>
    /// Does nothing when dialogScreen is unassigned, not even storing the response. Every other
    /// reference is optional and is skipped when missing. A null message2 hides the second message
    /// line, and a null okButtonText uses the localized Misc_Ok text with OK as its fallback.
    /// </summary>
    public void ShowInfoDialog(string title, string message, string message2, objectDelegate response, bool showGirl = true, string okButtonText = null)
    {
        if (dialogScreen != null)
        {
            if (titleLabel != null)
            {
                titleLabel.text = title;
            }

			if (messageLabel != null)
			{
				messageLabel.text = message;
			}

			if (message2Label != null)
			{
				message2Label.text = message2;
				message2Label.gameObject.SetActive(message2 != null);
			}


			if (girlImage != null)
			{
				girlImage.SetActive(showGirl);
			}

            if (yesNoButtons != null)
            {
				yesNoButtons.SetActive(false);
            }

			if (OKButton != null)
			{
				OKButton.SetActive(true);

				if(okButtonLabel != null)
				{
					if(okButtonText != null)
					{
						okButtonLabel.text = okButtonText;
					}
					else
					{
						okButtonLabel.text = LocalizationManager.Instance.GetLocalizedText("Misc_Ok", "OK");
					}
				}
			}

            dialogScreen.SetActive(true);

			// Replaces any callback from a dialog that is still open, so that earlier response
			// will not run.
			OnClickOk =  response;
        }
    }

	public void ShowYesNoDialog(string title, string message, string message2, objectDelegate response, bool showGirl = true, 
									ClickerSound soundOnYes = ClickerSound.selection, string yesButtonText = null, string noButtonText = null)
	{
		if (dialogScreen != null)
		{
			if (titleLabel != null)
			{
				titleLabel.text = title;
			}

			if (messageLabel != null)
			{
				messageLabel.text = message;
			}

			if(message2Label != null)
			{
				message2Label.text = message2;
				message2Label.gameObject.SetActive(message2 != null);
			}

			if(girlImage != null)
			{
				girlImage.SetActive(showGirl);
			}

			if (yesNoButtons != null)
			{
				yesNoButtons.SetActive(true);

				if(yesButtonLabel != null)
				{
					if(yesButtonText != null)
					{
						yesButtonLabel.text = yesButtonText;
					}
					else
					{
						yesButtonLabel.text = LocalizationManager.Instance.GetLocalizedText("Misc_Yes", "Yes");
					}
				}

				if(noButtonLabel != null)
				{
					if(noButtonText != null)
					{
						noButtonLabel.text = noButtonText;
					}
					else
					{
						noButtonLabel.text = LocalizationManager.Instance.GetLocalizedText("Misc_No", "No");
					}
				}
			}

			if (OKButton != null)
			{
				OKButton.SetActive(false);
			}

			if(yesButtonSound != null)
			{
				// The yes sound is assigned on every yes/no show, so a custom sound does not carry
				// over to the next dialog.
				yesButtonSound.sound = soundOnYes;
			}

			dialogScreen.SetActive(true);
			OnClickOk =  response;
		}
	}

	public bool IsDialogShowing()
	{

		// Reads activeSelf, so it reports true even when a parent object is inactive.
		return dialogScreen == null ? false : dialogScreen.activeSelf;

	}


    void HideDialog()
    {
        if (dialogScreen != null)
        {
            dialogScreen.SetActive(false);
        }

        OnClickOk = null;
    }

    /// <summary>
    /// The OK button and the yes button both route here. The dialog hides before the callback
    /// runs, so a callback that opens a new dialog keeps it shown.
    /// </summary>
    public void OnClickYes()
    {
        // HideDialog nulls the stored callback, so the callback is copied first and the copy is
        // what runs.
        objectDelegate response = OnClickOk;
        HideDialog();

        if (response != null)
        {
            response();
        }
    }

    /// <summary>
    /// Discards the callback without running it, because a yes/no dialog has no separate response
    /// for no.
    /// </summary>
    public void OnClickNo()
    {
        HideDialog();
    }

	#endregion

}
