/*
 * Plays the background music and pooled one-shot sound effects, gated by a sound on/off setting
 * kept in PlayerPrefs. Start maps each ClickerSound value to its clip, clears the effect pool and
 * starts the music if sound is on. PlaySoundType reuses an idle AudioSource or adds a new one to
 * the pool. ToggleSoundSetting flips the stored setting, then SetSoundSetting applies it by
 * enabling or disabling the music source and dropping the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SoundList
{
    public AudioClip selection;
    public AudioClip close;
    public AudioClip denomination;
    public AudioClip levelUpSmall;
    public AudioClip levelUpBig;
    public AudioClip fairieGift;
    public AudioClip buyUpgrade;
    public AudioClip reset;
    public AudioClip buyCasino;
    public AudioClip storePurchase;
    public AudioClip ariaPopup;
    public AudioClip celebration;
}

public class SoundManager : MonoBehaviour 
{
	[Header("AUDIO SOURCES")]
	public List<AudioSource> soundSource;
	public AudioSource musicSource;
	
	[Space(5)]
	[Header("MUSIC CLIP")]
	public AudioClip musicClip;

	[Header("SOUND CLIPS")]
	[Space(5)]
	public SoundList soundList;
	Dictionary<ClickerSound, AudioClip> soundDictionary;
	
	private static SoundManager _instance;
	
	// Singleton instance
	public static SoundManager Instance 
	{
		// Found lazily with FindObjectOfType on first access and cached afterwards. It is null
		// when no SoundManager is in the scene.
		get 
		{
			if(_instance == null) 
			{
				_instance = GameObject.FindObjectOfType<SoundManager>();              
			}
			return _instance;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Each ClickerSound key is added once. A duplicate key would make Dictionary.Add throw.
		soundDictionary = new Dictionary<ClickerSound, AudioClip>();
        soundDictionary.Add(ClickerSound.selection, soundList.selection);
        soundDictionary.Add(ClickerSound.close, soundList.close);
        soundDictionary.Add(ClickerSound.denomination, soundList.denomination);
        soundDictionary.Add(ClickerSound.levelUpSmall, soundList.levelUpSmall);
        soundDictionary.Add(ClickerSound.levelUpBig, soundList.levelUpBig);
        soundDictionary.Add(ClickerSound.fairieGift, soundList.fairieGift);
        soundDictionary.Add(ClickerSound.buyUpgrade, soundList.buyUpgrade);
        soundDictionary.Add(ClickerSound.reset, soundList.reset);
        soundDictionary.Add(ClickerSound.buyCasino, soundList.buyCasino);
        soundDictionary.Add(ClickerSound.storePurchase, soundList.storePurchase);
        soundDictionary.Add(ClickerSound.ariaPopup, soundList.ariaPopup);
        soundDictionary.Add(ClickerSound.celebration, soundList.celebration);
        
        if(musicSource != null && musicClip != null)
        {
            musicSource.clip = musicClip;
        }

		// Replaces any list set in the inspector, so the pool always starts empty and fills on
		// demand.
		soundSource = new List<AudioSource>();
        SetSoundSetting();
        PlayMusic();
    }

    public void PlayMusic()
    {
        if(IsSoundEnabled())
        {
            musicSource.Play();
            musicSource.loop = true;
        }       
    }
	
    /// <summary>
    /// Plays nothing when sound is off, when the sound has no entry in the dictionary, or when its
    /// clip is unassigned. The default volume is 0.4.
    /// </summary>
    public void PlaySoundType(ClickerSound value, float volume = 0.4f)
    {   
        if(IsSoundEnabled()  && soundSource != null)
        {
            if(soundDictionary.ContainsKey(value))
            {
                AudioClip clip = soundDictionary[value];
                if(clip != null)
                {
                    // Picks the first source that is not playing. If every source is busy, a new
                    // AudioSource is added to this GameObject, so overlapping sounds grow the
                    // pool.
                    AudioSource emptySource = soundSource.Find(item => !item.isPlaying);
                    if(emptySource == null)
                    {
                        emptySource = gameObject.AddComponent<AudioSource>();
                        soundSource.Add(emptySource);
                    }
                    emptySource.volume = volume;
                    emptySource.clip = clip;
                    emptySource.Play();
                }
            }
        }
    }

    public bool IsSoundEnabled()
    {
        // A missing key counts as 1, so sound is on by default. Any stored value other than 1
        // counts as off.
        return PlayerPrefs.GetInt("SoundSetting", 1) == 1;
    }

    public void ToggleSoundSetting()
    {
        // Writes 0 when sound is currently on and 1 when it is off, then applies the new state at
        // once.
        PlayerPrefs.SetInt("SoundSetting", IsSoundEnabled() ? 0 : 1);
        SetSoundSetting();
    }

    public void SetSoundSetting()
    {
        if(musicSource != null)
        {
            // Disabling the music source stops the music. Re-enabling does not restart it by
            // itself; PlayMusic has to be called.
            musicSource.enabled = IsSoundEnabled();
            // Removes the pooled sources; later sounds add fresh AudioSources.
            soundSource.ForEach(source => Destroy(source));
            soundSource.Clear();
        }
    }
}
