/*
 * Counts calls to ShowRateGame and asks for a review when the count reaches a threshold that steps
 * through a fixed schedule. The counter, the threshold and a rated flag are kept in
 * KeyValueStorage across sessions. The dialog callback opens a web view on the rating link, and
 * closing the view disposes it.
 */
using System;
using UnityEngine;
using MelriLor.Core.Storage;

public class RateGamePopup : MonoBehaviour
{
    /// <summary>
    /// Thresholds in order; once the threshold is 20 no larger entry exists, so from then on the
    /// prompt comes every 20 calls.
    /// </summary>
    private readonly int[] ShowPopupOnCount = new int[] { 1, 3, 5, 10, 20 };

    private bool m_RateGameShown = false;
    private int m_RateGameCounter = 0;
    private int m_RateGameNext = 1;

    private MelriLor.Core.WebView melrilorWebView;

    private static RateGamePopup _instance;
    public static RateGamePopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<RateGamePopup>();
            }
            return _instance;
        }
    }

    void Start()
    {
        m_RateGameShown = (bool)KeyValueStorage.GetValue("HasRatedGame", false);
        m_RateGameCounter = (int)KeyValueStorage.GetValue("RateGameCount", 0);
        m_RateGameNext = (int)KeyValueStorage.GetValue("RateGameNext", 1);
    }

    public void ShowRateGame()
    {
        if (!m_RateGameShown)
        {
            m_RateGameCounter++;

            // From fresh storage, the first call shows the dialog and moves the threshold to 3;
            // three more calls show it again and move the threshold to 5, then 10, then 20.
            if (m_RateGameCounter >= m_RateGameNext)
            {
                m_RateGameCounter = 0;

                for (int i = 0; i < ShowPopupOnCount.Length; ++i)
                {
                    if (ShowPopupOnCount[i] > m_RateGameNext)
                    {
                        m_RateGameNext = ShowPopupOnCount[i];
                        break;
                    }
                }

                KeyValueStorage.SetValue("RateGameCount", m_RateGameCounter);
                KeyValueStorage.SetValue("RateGameNext", m_RateGameNext);

                string title = LocalizationManager.Instance.GetLocalizedText("Dialog_Rate_Title", "Having fun?");
                string description = LocalizationManager.Instance.GetLocalizedText("Dialog_Rate_Description", "We hope you're enjoying Diner Dynasty. Please support us with a review!");
                string yesbutton = LocalizationManager.Instance.GetLocalizedText("Dialog_Rate_Yes_Button", "Yes");
                string laterbutton = LocalizationManager.Instance.GetLocalizedText("Dialog_Rate_Later_Button", "Later");

                PopupDialog.Instance.ShowYesNoDialog(title, description, null, () =>
                                                    {
                                                        DoRateGame();
                                                    }, true, ClickerSound.celebration, yesbutton, laterbutton);
            }
        }

        // Saved on every call, so progress toward the next prompt survives a restart; once rated,
        // the counter stops changing.
        KeyValueStorage.SetValue("RateGameCount", m_RateGameCounter);
    }

    public void DoRateGame()
    {
        // The flag is set and stored before the page opens, so the prompt never returns even if
        // the page is closed at once.
        m_RateGameShown = true;
        KeyValueStorage.SetValue("HasRatedGame", true);

        // Only one view exists at a time; a second call while it is open only stores the flag
        // again.
        if (melrilorWebView == null)
        {
            melrilorWebView = new MelriLor.Core.WebView("CrossClose");
            melrilorWebView.WebViewClosed += OnMelriLorWebViewClosed;
            melrilorWebView.Load(new System.Uri(MelriLor.Core.Links.RateGame()));
            melrilorWebView.Show();
        }
    }

    public void OnMelriLorWebViewClosed()
    {
        if (melrilorWebView != null)
        {
            melrilorWebView.Dispose();
            melrilorWebView = null;
        }
    }
}
