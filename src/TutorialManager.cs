/*
 * Builds a list of Tutorial records from loaded game data, tracks the one on screen, and drives
 * the shared help popup and its tap colliders. Setup must run before FromDictionary, because
 * restoring saved state looks each saved entry up in the list Setup creates. Both methods end by
 * asking the scene's ClickerUIController to refresh its bottom buttons. ShowTutorial starts a
 * tutorial only when no other type is current and records it as current. TutorialAction,
 * CloseTutorial, the IsFTEActive getter and the eight-second shutdown coroutine end it by clearing
 * that reference. Coroutines keep the help colliders and full-screen tapper off for a delay after
 * a popup opens.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
    public GameObject helpObject;
    public GameObject ariaObject;
    public GameObject bubbleObject;
    public UILabel helpLabel;
    public Animator textAnimator;

    public GameObject fullTapper;
    public GameObject welcomeBack;

    /// <summary>
    /// Stays null until Setup runs. ShowTutorial, HasTutorialSeen and ToDictionary check for null,
    /// but FromDictionary expects Setup to have run first.
    /// </summary>
    List<Tutorial> _tutorialList;
    /// <summary>
    /// Only ShowTutorial sets this and only CloseTutorial clears it. While it holds a tutorial,
    /// ShowTutorial ignores requests for any other type.
    /// </summary>
    Tutorial _currentTutorial;

    private static TutorialManager _instance;

    #region Getters Setters

    public Tutorial CurrentTutorial
    {
        get
        {
            return _currentTutorial;
        }
    }

    /// <summary>
    /// This getter has side effects. For an FTE tutorial it closes the tutorial and reports false
    /// once textIndex reaches 2, and otherwise reports true. For any other current type outside the
    /// listed exceptions, reading it closes the tutorial. For example, a current Notifications
    /// tutorial is closed here, which also registers notifications.
    /// </summary>
    public bool IsFTEActive
    {
        get
        {
            if (CurrentTutorial != null && CurrentTutorial.TutType == ClickerConstants.TutorialType.FTE)
            {
                if (CurrentTutorial.textIndex == 2)
                {
                    CloseTutorial();
                    return false;
                }
                return true;
            }

            if (CurrentTutorial != null &&
                CurrentTutorial.TutType != ClickerConstants.TutorialType.Games &&
                CurrentTutorial.TutType != ClickerConstants.TutorialType.PreWheel &&
                CurrentTutorial.TutType != ClickerConstants.TutorialType.PreUpgrades &&
                CurrentTutorial.TutType != ClickerConstants.TutorialType.PrePerks &&
                CurrentTutorial.TutType != ClickerConstants.TutorialType.PreShop &&
                CurrentTutorial.TutType != ClickerConstants.TutorialType.Present &&
                CurrentTutorial.TutType != ClickerConstants.TutorialType.Levels)
            {
                CloseTutorial();
            }
            return false;
        }
    }

    /// <summary>
    /// The scene lookup result is cached after the first successful find. If no TutorialManager
    /// exists, this returns null and the search runs again on the next call.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType<TutorialManager>();
            }

            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// Each entry that is a Dictionary becomes one Tutorial, and null or non-dictionary entries are
    /// skipped. An entry without "Name" keeps the Tutorial's default TutType.
    /// </summary>
    public void Setup(List<object> gameData)
    {
        _tutorialList = new List<Tutorial>();

        ClickerUIController uiController = FindObjectOfType<ClickerUIController>();

        if (gameData != null)
        {
            for (int i = 0; i < gameData.Count; i++)
            {
                if (gameData[i] != null)
                {
                    Dictionary<string, object> item = gameData[i] as Dictionary<string, object>;

                    if (item != null)
                    {
                        Tutorial tut = new Tutorial(helpObject, helpLabel, textAnimator);

                        if (item.ContainsKey("ObjectId"))
                        {
                            // ObjectId is read first because the localization keys for the text
                            // parts are built from it, for example "<ObjectId>_Part1".
                            tut.ObjectID = item["ObjectId"].ToString();
                        }
                        if (item.ContainsKey("Name"))
                        {
                            string name = item["Name"].ToString();
                            ClickerConstants.TutorialType result;

                            if (ClickerHelpers.TryParseEnum(name, out result))
                            {
                                tut.TutType = result;
                            }
                            else 
                            {
                                Debug.LogWarning("Missing Enum for " + name);
                                // An entry whose Name matches no TutorialType is dropped entirely
                                // and never added to the list.
                                continue;
                            }
                        }
                        // Parts are appended in order and empty ones are skipped, so the text list
                        // holds zero to three entries. If only Part1 and Part3 are present, they
                        // land at indexes 0 and 1. The raw text is passed as the fallback to
                        // localization.
                        if (item.ContainsKey("Part1"))
                        {
                            string part1 = item["Part1"].ToString();

                            if (!string.IsNullOrEmpty(part1))
                            {
                                string localPart1 = LocalizationManager.Instance.GetLocalizedText(tut.ObjectID + "_Part1", part1);
                                tut.text.Add(localPart1);
                            }
                        }
                        if (item.ContainsKey("Part2"))
                        {
                            string part2 = item["Part2"].ToString();

                            if (!string.IsNullOrEmpty(part2))
                            {
                                string localPart2 = LocalizationManager.Instance.GetLocalizedText(tut.ObjectID + "_Part2", part2);
                                tut.text.Add(localPart2);
                            }
                        }
                        if (item.ContainsKey("Part3"))
                        {
                            string part3 = item["Part3"].ToString();

                            if (!string.IsNullOrEmpty(part3))
                            {
                                string localPart3 = LocalizationManager.Instance.GetLocalizedText(tut.ObjectID + "_Part3", part3);
                                tut.text.Add(localPart3);
                            }
                        }
                        if (item.ContainsKey("Button"))
                        {
                            int index = JSONTools.ReadInt(item["Button"]);

                            // Zero or negative Button values leave buttonIndex at the Tutorial's
                            // default.
                            if (index > 0)
                            {
                                tut.buttonIndex = index;
                            }
                        }

                        tut.uiController = uiController;
                        _tutorialList.Add(tut);
                    }
                }
            }
        }

        // This assumes a ClickerUIController is present in the scene; it is called even when
        // gameData is null.
        ClickerUIController controller = FindObjectOfType<ClickerUIController>();
        controller.SetBottomButtons();
    }

    /// <summary>
    /// Every tutorial adds its own entries to one shared dictionary, stored under "Tutorials".
    /// Before Setup has run, the result is an empty dictionary with no "Tutorials" key.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
        Dictionary<string, object> tutorialDict = new Dictionary<string, object>();

        if (_tutorialList != null)
        {
            Dictionary<string, object> tDict = new Dictionary<string, object>();

            for (int i = 0; i < _tutorialList.Count; i++)
            {
                _tutorialList[i].ToDictionary(tDict);
            }

            tutorialDict.Add("Tutorials", tDict);
        }

        return tutorialDict;
    }

    public void FromDictionary(Dictionary<string, object> data)
    {
        object tutorialDict = null;

        if (data.TryGetValue("Tutorials", out tutorialDict))
        {
            Dictionary<string, object> dict = tutorialDict as Dictionary<string, object>;

            if (dict != null)
            {
                foreach (KeyValuePair<string, object> kvp in dict)
                {
                    // Saved entries are matched to tutorials by ObjectID. Keys with no matching
                    // tutorial are ignored, and tutorials absent from the save keep their current
                    // state.
                    Tutorial t = _tutorialList.Find(item => kvp.Key == item.ObjectID);

                    if (t != null)
                    {
                        t.FromDictionary(kvp.Value as Dictionary<string, object>);
                    }
                }
            }
        }

        ClickerUIController controller = FindObjectOfType<ClickerUIController>();
        controller.SetBottomButtons();
    }

    /// <summary>
    /// Does nothing while the welcome-back screen is visible or while a tutorial of another type is
    /// current. A tutorial that HasBeenSeen is never restarted.
    /// </summary>
    public void ShowTutorial(ClickerConstants.TutorialType tutType, bool show, bool helpColliders = true, bool fullScreenTapping = true)
    {
        if (welcomeBack != null && welcomeBack.activeSelf)
        {
            return;
        }

        if (_currentTutorial != null && _currentTutorial.TutType != tutType)
        {
            return;
        }

        if (_tutorialList != null)
        {
            Tutorial tut = _tutorialList.Find(item => item.TutType == tutType);

            if (tut != null && tut.HasBeenSeen == false)
            {
                // Cancels any pending collider timer or shutdown timer left over from an earlier
                // popup, so it cannot act on the new one.
                this.StopAllCoroutines();

                // For non-FTE tutorials, the colliders come back after 2 seconds. For FTE, both
                // are switched off here and this method never turns them back on.
                if (tutType != ClickerConstants.TutorialType.FTE)
                {
                    StartCoroutine(ColliderStartTimer(2f, fullScreenTapping));
                }
                else
                {
                    FullScreenTap(false);
                    HelpColliders(false);
                }

                tut.StartTutorial(true);
                _currentTutorial = tut;

                // State is saved right after the tutorial starts.
                ClickerGameController.Instance.SaveData();
            }
        }
    }

    /// <summary>
    /// Shows a single line of text in the shared popup. The tutorial is not added to the list or
    /// made current, so ShowTutorial's blocking and CloseTutorial's bookkeeping do not see it.
    /// Colliders return after 0.2 seconds.
    /// </summary>
    public void ShowManualTutorial(string text, bool helpColliders = true, bool fullScreenTapping = false)
    {
        Tutorial tut = new Tutorial(helpObject, helpLabel, textAnimator);
        tut.text = new List<string>() { text };

        StartCoroutine(ColliderStartTimer(0.2f, fullScreenTapping));
        tut.StartTutorial(true);
    }

    public void TutorialAction()
    {
        if (CurrentTutorial != null)
        {
            // A false result from the Tutorial means it has nothing further to show, so the popup
            // is closed.
            bool result = CurrentTutorial.TutorialAction();

            if (result == false)
            {
                CloseTutorial();
            }
        }
    }

    public void CloseTutorial()
    {
        // Stopping by name only affects coroutines that were started by name, which is how
        // BeginShutDown starts this timer.
        this.StopCoroutine("StartShutDownTimer");

        if (helpObject != null)
        {
            helpObject.SetActive(false);
        }

        // This check must come before _currentTutorial is cleared below, or the type would be
        // lost.
        if (CurrentTutorial != null && CurrentTutorial.TutType == ClickerConstants.TutorialType.Notifications)
        {
            ClickerNotifications.RegisterNotification();
        }

        _currentTutorial = null;
    }

    public void BeginShutDown(bool helpColliders = true)
    {
        // Started by string name so that CloseTutorial can stop it by the same name.
        this.StartCoroutine("StartShutDownTimer");
    }

    IEnumerator StartShutDownTimer()
    {
        // Closes the popup after 8 seconds unless CloseTutorial or ShowTutorial cancels the timer
        // first.
        yield return new WaitForSeconds(8f);
        CloseTutorial();
    }

    /// <summary>
    /// Toggles the BoxColliders on the aria and bubble objects. A missing object or collider is
    /// simply skipped.
    /// </summary>
    void HelpColliders(bool show)
    {
        if (ariaObject != null)
        {
            BoxCollider col = ariaObject.GetComponent<BoxCollider>();

            if (col != null)
            {
                col.enabled = show;
            }
        }

        if (bubbleObject != null)
        {
            BoxCollider col = bubbleObject.GetComponent<BoxCollider>();

            if (col != null)
            {
                col.enabled = show;
            }
        }
    }

    void FullScreenTap(bool show)
    {
        if (fullTapper != null)
        {
            fullTapper.SetActive(show);
        }
    }

    /// <summary>
    /// Turns both inputs off and waits `wait` seconds. It then sets the full-screen tapper to
    /// `fullScreen` and always re-enables the help colliders.
    /// </summary>
    IEnumerator ColliderStartTimer(float wait = 2f, bool fullScreen = false)
    {
        HelpColliders(false);
        FullScreenTap(false);

        yield return new WaitForSeconds(wait);

        FullScreenTap(fullScreen);
        HelpColliders(true);
    }

    /// <summary>
    /// Returns false when Setup has not run or no tutorial of that type exists, so an unknown type
    /// counts as unseen. Only the first tutorial of the type is checked.
    /// </summary>
    public bool HasTutorialSeen(ClickerConstants.TutorialType type)
    {
        if (_tutorialList != null)
        {
            Tutorial t = _tutorialList.Find(item => item.TutType == type);

            if (t != null)
            {
                return t.HasBeenSeen;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true only when all four pre-tutorials are seen. A pre-tutorial missing from the data
    /// therefore keeps this false.
    /// </summary>
    public bool IsPreTutorialsComplete()
    {
        if (HasTutorialSeen(ClickerConstants.TutorialType.PreWheel) &&
            HasTutorialSeen(ClickerConstants.TutorialType.PreUpgrades) &&
            HasTutorialSeen(ClickerConstants.TutorialType.PrePerks) &&
            HasTutorialSeen(ClickerConstants.TutorialType.PreShop))
        {
            return true;
        }

        return false;
    }
}
