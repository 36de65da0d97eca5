/*
 * Shows a "+cash" popup for a day skip. FixedUpdate counts the shown value up toward the amount,
 * then snaps it to the amount, plays the optional burst and a celebration sound, and runs
 * DoEnding. DoEnding colours the label yellow and pulses it for three seconds before the panel
 * fades and the object deactivates.
 */
using UnityEngine;
using System.Collections;

public class PurchasePopupSkip : PurchasePopups {
    public ParticleSystem cashExplosion;

    double _displayedAmount = 0;

    bool _doLerpAmount = false;
    bool _doLerpEnding = false;

    TweenScale _dataScale;

    public override void BeginAnimation(double amount) {
        StopAllCoroutines();
        if (_dataScale != null) _dataScale.enabled = false;
        // Only the layer is set here; the burst itself plays when the count reaches its target.
        if(cashExplosion != null) cashExplosion.gameObject.layer = LayerMask.NameToLayer("Particle");

        _amount = amount;
        _displayedAmount = 0;
        _doLerpEnding = false;
        _doLerpAmount = false;

        SetDataLabelColor(Color.white);
        ResetDataLabelScale();
        ResetPanel();
        // Writes "+" and a formatted zero before the popup appears, so the final value of the
        // previous run is overwritten before anything is visible.
        SetDataLabel();
        ShowPopup(true);       

        // Set last, so counting begins on the next fixed step from a fully reset state.
        _doLerpAmount = true;
    }

    void LerpAmounts() {       
        if (_amount * 0.95 <= _displayedAmount) {
            _doLerpAmount = false;
            _displayedAmount = _amount;

            if(cashExplosion != null) cashExplosion.Play();
            SoundManager.Instance.PlaySoundType(ClickerSound.celebration, 0.7f);

            StartCoroutine(DoEnding(3f));
        }
        else if (_displayedAmount < _amount) {
            // With an amount of 1000 the first steps give 30, then 59.1, then 87.327. The count
            // keeps climbing until it passes 950, the 95% threshold checked above.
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
            dataLabel.text = "+" + ClickerHelpers.PrettyPrintCash(_displayedAmount,2);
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
            // Alpha keeps 90% per step, so from 1.0 it reaches 0.01 or below after 44 steps, and
            // the popup is hidden on the step after that.
            this.panel.alpha = Mathf.Lerp(panel.alpha, 0, 0.1f);
        }
    }

    /// <summary>
    /// Stops the pulse timer and the pulse so the popup cannot start fading or pulsing after it is
    /// shown again.
    /// </summary>
    void OnDisable() {
        StopAllCoroutines();
        if (_dataScale != null) _dataScale.enabled = false;
        ShowPopup(false);
    }
}
