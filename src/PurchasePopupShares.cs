/*
 * Shows a "+amount" share popup whose number counts up from zero in FixedUpdate. Once the number
 * is near the target it snaps to the target, fires the optional burst and a celebration sound, and
 * starts DoEnding. DoEnding turns the label yellow and pulses it for three seconds, then enables
 * the panel fade that finally deactivates the object. Two flags hand control from counting to
 * fading.
 */
using UnityEngine;
using System.Collections;

public class PurchasePopupShares : PurchasePopups {
    public ParticleSystem shareExplosion;
    
    double _displayedAmount = 0;

    bool _doLerpAmount = false;
    bool _doLerpEnding = false;

    TweenScale _dataScale;

    public override void BeginAnimation(double amount) {       
        // Stopping coroutines and the old pulse lets a new purchase interrupt a running popup
        // without a leftover DoEnding starting the fade.
        StopAllCoroutines();
        if (_dataScale != null) _dataScale.enabled = false;
        if(shareExplosion != null) shareExplosion.gameObject.layer = LayerMask.NameToLayer("Particle");

        _displayedAmount = 0;
        _amount = amount;
        _doLerpEnding = false;
        _doLerpAmount = false;

        SetDataLabelColor(Color.white);
        ResetDataLabelScale();
        ResetPanel();
        SetDataLabel();
        ShowPopup(true);       

        _doLerpAmount = true;
    }

    void LerpAmounts() {       
        // Each step closes 3% of the gap: for 100 the count goes 0, 3, 5.91, … and passes 95 after
        // 99 steps, so the next step snaps it to 100. An amount of zero or below finishes on the
        // first step.
        if (_amount * 0.95 <= _displayedAmount) {
            // Clearing the flag first keeps this branch from starting a second DoEnding on the
            // next step.
            _doLerpAmount = false;
            _displayedAmount = _amount;

		    if(shareExplosion != null) shareExplosion.Play();
            SoundManager.Instance.PlaySoundType(ClickerSound.celebration, 0.7f);

            StartCoroutine(DoEnding());
        }
        else if (_displayedAmount < _amount) {
            _displayedAmount = DoubleLerp(_displayedAmount, _amount, 0.03);
        }

        SetDataLabel();
    }

    void FixedUpdate() {
        if (_doLerpAmount)
            LerpAmounts();

        if (_doLerpEnding)
            LerpPanel();
    }

    double DoubleLerp(double startvalue, double endValue, double speed) {
        return (startvalue + (endValue - startvalue) * (speed));        
    }

    void SetDataLabel() {
        if (dataLabel != null) {
            dataLabel.text = "+" + ClickerHelpers.PrettyPrintDouble(_displayedAmount,2);
        }
    }

    IEnumerator DoEnding(float wait = 3f) {
        SetDataLabelColor(Color.yellow);
        
        this._dataScale = TweenScale.Begin(dataLabel.gameObject, 1.0f, new Vector3(0.9f,0.9f,0.9f));
        this._dataScale.style = UITweener.Style.PingPong;
        this._dataScale.enabled = true;

        yield return new WaitForSeconds(wait);

        this._dataScale.enabled = false;

        _doLerpAmount = false;

        _doLerpEnding = true;
    }

    void SetDataLabelColor(Color color) {
        if (dataLabel != null) {
            dataLabel.color = color;
        }
    }

    void ResetDataLabelScale() {
        if (dataLabel != null) {
            dataLabel.transform.localScale = new Vector3(1f,1f,1f);
        }
    }

    void LerpPanel() {
        if (this.panel != null && this.panel.alpha <= 0.01f) {
            _doLerpEnding = false;
            ShowPopup(false);
        }
        else if (panel != null) {
            this.panel.alpha = Mathf.Lerp(panel.alpha, 0, 0.1f);
        }
    }

    void OnDisable() {
        StopAllCoroutines();
        if (_dataScale != null) _dataScale.enabled = false;
        ShowPopup(false);
    }
}
