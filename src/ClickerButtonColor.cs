using UnityEngine;
using MelriLor.Analytics;

/// <summary>
/// Toggles a sprite between the on and off names. The first call, made from Start, moves the button
/// from its default On state to Off, as no screen is open at start.
/// </summary>
public class ClickerButtonColor : MonoBehaviour
{
    public UISprite buttonSprite;
    public string onSpriteName = "multiplierbutton";
    public string offSpriteName = "multiplierbutton";

    private enum ButtonState { On, Off };
    private ButtonState _currentState;

    // Use this for initialization
    void Start()
    {
        ChangeButtonState();
    }

    public void ChangeButtonState()
    {
        if (_currentState == ButtonState.Off)
        {
            // Turn it ON

            if (buttonSprite != null)
            {
                this.buttonSprite.spriteName = this.onSpriteName;
            }

            _currentState = ButtonState.On;
        }
        else
        {
            // Turn it OFF

            if (buttonSprite != null)
            {
                this.buttonSprite.spriteName = this.offSpriteName;
            }

            _currentState = ButtonState.Off;
        }
    }

    public void ForceOff()
    {
        if (buttonSprite != null)
        {
            this.buttonSprite.spriteName = this.offSpriteName;
            // The state changes only when a sprite is assigned. Without one, the next toggle flips
            // whatever the state was before.
            _currentState = ButtonState.Off;
        }
    }
}
