/*
 * Holds one tutorial's list of help texts and shows them one at a time in a label, using animator
 * triggers and a bottom UI button. StartTutorial shows the text at textIndex, activates the help
 * object, shows the button chosen by buttonIndex and marks the tutorial seen. Each later
 * TutorialAction call advances to the next text, returning false once the texts run out.
 * ToDictionary and FromDictionary save and restore only the seen flag, keyed by ObjectID. The
 * tutorial manager is asked to shut down when a one-text tutorial starts or when the third text is
 * reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial
{
    public Tutorial(GameObject helpObject, UILabel helpLabel, Animator textAnimator)
    {
        this.helpObject = helpObject;
        this.helpLabel = helpLabel;
        TextAnimator = textAnimator;
    }

    public string ObjectID { get; set; }

    public ClickerConstants.TutorialType TutType { get; set; }

    GameObject helpObject { get; set; }

    UILabel helpLabel { get; set; }

    Animator TextAnimator { get; set; }

    public ClickerUIController uiController { get; set; }

    public List<string> text = new List<string>();
    public bool HasBeenSeen;

    public int textIndex;
    public int buttonIndex;

    public void StartTutorial(bool helpColliders)
    {
        if (helpLabel != null && text.Count > 0)
        {
            // textIndex must be below text.Count here, so it is normally still 0 at start.
            helpLabel.text = text[textIndex];
            if (text.Count == 1)
                TutorialManager.Instance.BeginShutDown(helpColliders);
        }

        if (helpObject != null)
        {
            helpObject.SetActive(true);
            DoTextAnimation();

        }

        ShowButton();
        HasBeenSeen = true;
    }

    public void ToDictionary(Dictionary<string, object> data)
    {
        Dictionary<string, object> tutMap = new Dictionary<string, object>();
        tutMap.Add("Seen", HasBeenSeen);

        // Dictionary.Add throws if ObjectID is null or already a key, so each tutorial needs a
        // distinct ID.
        data.Add(ObjectID, tutMap);
    }

    public void FromDictionary(Dictionary<string, object> data)
    {
        object temp = null;

        if (data.TryGetValue("Seen", out temp))
            HasBeenSeen = Convert.ToBoolean(temp);
    }

    public bool TutorialAction()
    {
        if (TextAnimator != null)
            TextAnimator.SetTrigger("Restart");

        // The index grows even past the end: with three texts, calls return true, true, false and
        // leave textIndex at 3.
        textIndex++;

        if (text.Count > textIndex && helpLabel != null)
        {
            helpLabel.transform.localScale = new Vector3(0f, 0f, 0f);
            helpLabel.text = text[textIndex];

            DoTextAnimation();

            if (textIndex == 2)
                TutorialManager.Instance.BeginShutDown(true);

            return true;
        }
        else
            return false;
    }

    private void DoTextAnimation()
    {
        if (TextAnimator != null)
            TextAnimator.SetTrigger("Grow");
    }

    private void ShowButton()
    {
        // Any value other than 1 to 4, including 0, shows no button; uiController must be set for
        // 1 to 4.
        switch (buttonIndex)
        {
            case 1:
                uiController.DisplayBottomButton(ClickerUIController.ClickerButtonType.AdBoost);
                break;
            case 2:
                uiController.DisplayBottomButton(ClickerUIController.ClickerButtonType.Upgrades);
                break;
            case 3:
                uiController.DisplayBottomButton(ClickerUIController.ClickerButtonType.Perks);
                break;
            case 4:
                uiController.DisplayBottomButton(ClickerUIController.ClickerButtonType.Shop);
                break;
            default:
                break;
        }
    }
}
