/*
 * Shows the wheel popup with a pulsing title and no count or particles; after three seconds a
 * coroutine raises a flag so FixedUpdate fades the panel and then deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class PurchasePopupWheel : PurchasePopups {
    bool _doLerpEnding = false;

    private TweenScale _titleScale;

    public override void BeginAnimation(double amount) {
        StopAllCoroutines();
        _doLerpEnding = false;

        ResetPanel();
        ShowPopup(true);

        // The scale goes back to 1 before the tween starts, so the new pulse begins from full size
        // even if an earlier pulse was cut off mid-shrink.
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

    /// <summary>
    /// Runs when ShowPopup(false) deactivates the object; it stops the timer and the pulse so
    /// neither carries into the next showing.
    /// </summary>
    void OnDisable() {
        StopAllCoroutines();

        if (_titleScale != null) {
            this._titleScale.enabled = false;
        }

        ShowPopup(false);
    }
}
