/*
 * Spins a prize wheel whose speed over time comes from a two-key animation curve, then reads the
 * multiplier from the angle it stops at. SetupWheel builds that curve with a random speed and
 * duration. The very first spin instead uses fixed values. DoSpin sets a flag, Update starts the
 * Spin coroutine, and that coroutine rotates the wheel until the curve's last key. It then matches
 * the final angle to a SpinWheelData zone and passes that zone's value to AdBoostManager.
 * OnDisable settles an interrupted spin on a random zone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Spin wheel controller - Main logic 
/// </summary>
public class SpinWheel : MonoBehaviour
{
    /// <summary>
    /// Fixed start speed and duration for the first spin, used while
    /// AdBoostManager.HasSpunWheelOnce is false.
    /// </summary>
    private const float speed4x = 29f;
    private const float timer4x = 8f;
    public AnimationCurve animationCurve;
    public Transform wheelTranform;
    public Transform arrowTransform;
    public UILabel prizeLabel;
    public List<SpinWheelData> wheelData;
    public SpinWheelThresholds wheelThresholds;
    
    public AdBoostLightController lightController;

    public AudioSource smallWinSound;
    public AudioSource bigWinSound;
    public AudioSource spinWheelSound;
    
    private bool _isSpinning = false;
    private bool _startSpin = false;
    
    private float _timeSinceStarted = 0f;
    
    private SpinWheelData _currentZone = null;
    private SpinWheelData _zoneArrowPassed = null;
    
    //Calculates the animation curve we are using
    void Start () 
    {
        SetupWheel();
    }

    /// <summary>
    /// Rebuilds animationCurve only when one is assigned. It runs at Start and again after every
    /// finished or interrupted spin, so each spin gets fresh random values.
    /// </summary>
    private void SetupWheel()
    {
        if(animationCurve != null)
        {
            // Random.Range with float arguments treats max as inclusive. For example, min 10 and
            // max 20 pick from 10 to 20.
            float speed = Random.Range(wheelThresholds.minSpeed, wheelThresholds.maxSpeed);
            float timer = Random.Range(wheelThresholds.minTime, wheelThresholds.maxTimer);
            if(!AdBoostManager.Instance.HasSpunWheelOnce)
            {
                speed = speed4x;
                timer = timer4x;
            }
            // The curve starts at the chosen speed at time 0 and reaches 0 at the chosen time,
            // with flat tangents at both ends.
            Keyframe key1 = new Keyframe(0, speed, 0, 0);
            Keyframe key2 = new Keyframe(timer, 0, 0, 0);
            
            Keyframe[] keys = new Keyframe[2]{key1, key2};
            animationCurve = new AnimationCurve(keys);
        }
    }
    
    /// <summary>
    /// Ignored while a spin is running. It marks the wheel as spun, so the next SetupWheel uses the
    /// random thresholds, and leaves the actual start to Update.
    /// </summary>
    public void DoSpin()
    {
        if(!_isSpinning)
        {
            if(lightController != null)
            {
                lightController.StartSpinLights();
            }

            AdBoostManager.Instance.HasSpunWheelOnce = true;
            _startSpin = true;
        }
    }
    
    //Start the Spin Wheel coroutine when start is clicked
    void Update () 
    {
        if(wheelTranform != null && animationCurve != null)
        {
            if(_startSpin && !_isSpinning)
            {
                // The string form of StartCoroutine starts the Spin method. Clearing _startSpin
                // keeps a second coroutine from starting on the next frame.
                StartCoroutine("Spin");
                _startSpin = false;
            }
        }
    }
    
    //Animation curve is the speed in degrees/degreesPerSecond and goes to 0 over a number of seconds (each unity unit is a second on a curve)
    IEnumerator Spin()
    {
        if(spinWheelSound != null)
        {
            if(SoundManager.Instance.IsSoundEnabled())
            {
                spinWheelSound.Play();
            }
        }
        _isSpinning = true;
        float timer = 0.0F;
        // The duration is the time of the curve's last key, which is the random or fixed timer
        // from SetupWheel.
        float totalTime = animationCurve.keys[animationCurve.length-1].time; // Get the time of the last key
        
        while (timer < totalTime) 
        {
            float curve = animationCurve.Evaluate(timer);
            // Rotates clockwise by half the curve value per fixed step's worth of frame time, and
            // the timer advances by the frame time, so the spin is the same at any frame rate.
            wheelTranform.Rotate(new Vector3(0,0,-1) * curve * 0.5F * (Time.deltaTime / Time.fixedDeltaTime));
            timer += Time.deltaTime;

            yield return null;
        }
        if(spinWheelSound != null)
        {
            spinWheelSound.Stop();
        }
        // The prize is read only after the rotation stops, from the wheel's final local z angle.
        SetPrize();
        int prizeValue = _currentZone.GetRealValue();
        AdBoostManager.Instance.SetMultiplier(prizeValue);

        _isSpinning = false;
        if(lightController != null)
        {
            lightController.StopSpinLights();
            lightController.ShowRewardLights(true);
        }
        // A big win plays bigWinSound and anything else plays smallWinSound, each only when
        // SoundManager reports sound enabled.
        if(_currentZone.ShouldPlayGingle())
        {
            if(bigWinSound != null)
            {
                if(SoundManager.Instance.IsSoundEnabled())
                {
                    bigWinSound.Play();
                }
            }
        }
        else
        {
            if(smallWinSound != null)
            {
                if(SoundManager.Instance.IsSoundEnabled())
                {
                    smallWinSound.Play();
                }
            }
        }
        SetupWheel();
    }
    
    /// <summary>
    /// Takes the first zone in wheelData that contains the angle. If none matches, _currentZone and
    /// the label keep their earlier values.
    /// </summary>
    void SetPrize()
    {
        if(wheelData != null)
        {
            for(int i = 0; i < wheelData.Count; i++)
            {
                if(wheelData[i].InZone(wheelTranform.localEulerAngles.z))
                {
                    _currentZone = wheelData[i];
                    if(prizeLabel != null)
                    {
                        prizeLabel.text = (wheelData[i].GetRealValue())  + "x";
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A spin cut short by disabling does not reach SetPrize. This picks a zone at random, snaps
    /// the wheel to that zone's middle and sets the multiplier directly.
    /// </summary>
    private void OnDisable()
    {
        if(_isSpinning)
        {
            SpinWheelData zone = wheelData[Random.Range(0, wheelData.Count)];
            int multiplierValue = 2;
            if(zone != null)
            {
                multiplierValue = zone.GetRealValue();
                wheelTranform.localEulerAngles = new Vector3(0f, 0f, zone.GetMiddleOfZone());
            }
            // With the 4x wheel bought, the multiplier is 4 whatever zone was picked. Otherwise it
            // is the zone's real value, or 2 if the picked entry is null.
            int actualValue = ClickerGameController.Instance.HasBought4xWheel ? 4 : multiplierValue;
            AdBoostManager.Instance.SetMultiplier(actualValue);
            SetupWheel();
            _isSpinning = false;
        }
        if(lightController != null)
        {
            lightController.ResetLights();
        }
    }
}

[System.Serializable]
public class SpinWheelData
{
    public float minAngle;
    public float maxAngle;
    public int value;

    /// <summary>
    /// A zone with minAngle greater than maxAngle wraps past 0. For example, min 340 and max 20
    /// contains 350 and 10 but not 180. Both ends are inclusive.
    /// </summary>
    public bool InZone(float z)
    {
        if(minAngle > maxAngle)
        {
            return z >= minAngle || z <= maxAngle;
        }
        else
        {
            return (z >= minAngle && z <= maxAngle);
        }
    }

    public float GetMiddleOfZone()
    {
        if(minAngle > maxAngle)
        {
            // Wrapping zones snap to 360, which is the same rotation as 0 and lies inside any zone
            // that wraps past 0.
            return 360f;
        }
        else
        {
            // For example, min 10 and max 50 gives 30.
            return (minAngle + maxAngle) / 2.0f;
        }
    }
    
    /// <summary>
    /// Adds one when the 4x wheel is bought, so a stored 3 pays 4.
    /// </summary>
    public int GetRealValue()
    {
        int realValue = value;
        if(ClickerGameController.Instance.HasBought4xWheel)
        {
            realValue ++;
        }
        return realValue;
    }

    /// <summary>
    /// Both tests come down to value being 4, so the big-win sound follows the stored value whether
    /// or not the 4x wheel is bought.
    /// </summary>
    public bool ShouldPlayGingle()
    {
        bool play = false;
        if(ClickerGameController.Instance.HasBought4xWheel && value + 1 == 5)
        {
            play = true;
        }
        if(!ClickerGameController.Instance.HasBought4xWheel && value == 4)
        {
            play = true;
        }
        return play;
    }
}

[System.Serializable]
public class SpinWheelThresholds
{
    /// <summary>
    /// Ranges for SetupWheel's random draws: the starting speed, and the time in seconds until the
    /// speed reaches 0.
    /// </summary>
    public float minSpeed;
    public float maxSpeed;
    public float minTime;
    public float maxTimer;
}
