/*
 * Base for the purchase popups: shared labels, panel and amount, visibility by activating the
 * whole GameObject, and an alpha reset before each showing.
 */
using UnityEngine;

public abstract class PurchasePopups : MonoBehaviour {
    public UILabel titleLabel;
    public UILabel dataLabel;
    public UIPanel panel;

    protected double _amount;

    public abstract void BeginAnimation(double amount);

    protected void ShowPopup(bool show) {
        this.gameObject.SetActive(show);
    }

    protected void ResetPanel() {
        if (this.panel != null) {
            this.panel.alpha = 1.0f;
        }
    }
}
