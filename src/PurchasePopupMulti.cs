/*
 * Shows the multiplier popup, plays the optional particle burst and pulses the title, then after a
 * three-second coroutine sets a flag that FixedUpdate reads to fade the panel out and deactivate
 * the object.
 */
using UnityEngine;
using System.Collections;

public class PurchasePopupMulti : PurchasePopups {
    public ParticleSystem multiExplosion;

    bool _doLerpEnding = false;

    private TweenScale _titleScale;

    public override void BeginAnimation(double amount) {
        // Cancels a pending timer from an earlier call, so a repeat trigger restarts the full
        // three seconds instead of fading early.
        StopAllCoroutines();
        _doLerpEnding = false;

        ResetPanel();
        // The object must be active before StartCoroutine below, because Unity cannot start a
        // coroutine on an inactive GameObject.
        ShowPopup(true);

        if (multiExplosion != null) {
            multiExplosion.gameObject.layer = LayerMask.NameToLayer("Particle");
            multiExplosion.Play();
        }

        ResetTitleScale();
        ScaleTitle();

        StartCoroutine(EndingTimer());
    }

    void FixedUpdate() {
        if (_doLerpEnding)
            LerpPanel();
    }

    IEnumerator EndingTimer(float wait = 3f) {
        yield return new WaitForSeconds(wait);
        _doLerpEnding = true;
    }

    void LerpPanel() {
        if (this.panel != null && this.panel.alpha <= 0.01f) {
            _doLerpEnding = false;
            ShowPopup(false);
        }
        else if (this.panel != null) {
            // Each step keeps 90% of the alpha (1.0, 0.9, 0.81, …), so it drops to 0.01 or less
            // after 44 steps and the following step hides the popup.
            this.panel.alpha = Mathf.Lerp(this.panel.alpha, 0, 0.1f);
        }
    }

    void ScaleTitle() {
        if (titleLabel != null) {
            this._titleScale = TweenScale.Begin(titleLabel.gameObject, 1.0f,new Vector3(0.9f, 0.9f, 0.9f));
            this._titleScale.style = UITweener.Style.PingPong;
            this._titleScale.enabled = true;
        }
    }

    void ResetTitleScale() {
        if (titleLabel != null) {
            titleLabel.transform.localScale = new Vector3(1f,1f,1f);
        }
    }

    void OnDisable() {
        StopAllCoroutines();

        if (_titleScale != null) {
            this._titleScale.enabled = false;
        }

        ShowPopup(false);
    }
}
