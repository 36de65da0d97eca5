/*
 * Plays a short blinking light effect. DoLightShow shows the light group with the first group on
 * and the second off. FixedUpdate then toggles the second group every blinkTimer seconds until
 * totalBlinks is reached, and hides everything one interval later. Instance finds the scene's
 * component on first use.
 */
using UnityEngine;

public class ClickerTopBarLights : MonoBehaviour {

    public int totalBlinks = 3;
    public float blinkTimer = 0.5f;

    public GameObject lightGroupObject;
    public GameObject firstGroup;
    public GameObject secondGroup;

    private bool _isShowing;
    private float _currentTimer;
    private int _currentBlinks;

    private static ClickerTopBarLights _instance;
    public static ClickerTopBarLights Instance
    {
        get
        {
            if (_instance == null) {
                _instance = FindObjectOfType<ClickerTopBarLights>();
            }
            return _instance;
        }
    }

    // Called every fixed timestep
    void FixedUpdate () {
        if (_isShowing) {
            _currentTimer += Time.fixedDeltaTime;
            
            // The show starts with one blink already counted. With the defaults of 3 blinks and
            // 0.5 s, the second group toggles at 0.5 s and 1.0 s and the group hides at 1.5 s,
            // leaving the second group off again.
            if (_currentBlinks < totalBlinks && _currentTimer >= blinkTimer) {
                BlinkLights();
                _currentTimer = 0f;
            }

            if (_currentBlinks >= totalBlinks && _currentTimer >= blinkTimer) {
                EndLightShow();
            }
        }
    }

    public void DoLightShow() {
        if (lightGroupObject != null && firstGroup != null && secondGroup != null && !_isShowing) {
            lightGroupObject.SetActive(true);
            firstGroup.SetActive(true);
            secondGroup.SetActive(false);
            _currentTimer = 0f;
            _currentBlinks = 0;
            _currentBlinks ++;
            _isShowing = true;
        }
    }

    private void EndLightShow() {
        if (lightGroupObject != null) {
            lightGroupObject.SetActive(false);
        }

        _isShowing = false;
    }

    private void BlinkLights() {
        if (secondGroup != null) {
            secondGroup.SetActive(!secondGroup.activeSelf);
        }
        _currentBlinks++;
    }
}
