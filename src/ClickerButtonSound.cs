/*
 * Plays the chosen ClickerSound through SoundManager, passing a fixed 0.4.
 */
using UnityEngine;

public class ClickerButtonSound : MonoBehaviour {

    public ClickerSound sound;

    public void PlaySound()
    {
        SoundManager.Instance.PlaySoundType(this.sound, 0.4f);
    }
}
