/*
 * Shakes this object's transform. DoShake records the current pose and intensity. Each Update then
 * offsets the position within a sphere of that radius, optionally jitters the rotation, and lowers
 * the intensity by the decay. When the intensity reaches zero, the recorded pose is restored once.
 */
using UnityEngine;

public class ShakeProgrammatic : MonoBehaviour {

    private Vector3 OriginalPos;
    private Quaternion OriginalRot;
    private bool Shaking;

    private float CurrShakeIntensity;
    private float CurrShakeDecay;

    public bool staticZ;
    public bool justZ;
    /// <summary>
    /// Setting this true, for example in the Inspector, starts a shake on the next frame, and the
    /// flag then clears itself.
    /// </summary>
    public bool startshake;
    public float ShakeIntensity = 0.3f;

    public float ShakeDecay = 0.02f;
    public bool useRotation = true;

    // Use this for initialization
    void Start () {
        Shaking = false;
        CurrShakeIntensity = 0;
        CurrShakeDecay = 0;
    }
	
	// Update is called once per frame
    void Update () {

        if(startshake)
        {
            DoShake();
            startshake = false;
        }

        if(CurrShakeIntensity > 0){
            if(justZ)
            {
                 // Only the rotation's z component is jittered here; the position is left alone
                 // but is still reset to the recorded one when the shake ends.
                 transform.rotation = new Quaternion(OriginalRot.x,
                                                OriginalRot.y,
                                                OriginalRot.z + Random.Range(-CurrShakeIntensity, CurrShakeIntensity) * .2f,
                                                OriginalRot.w );
            }
            else
            {
                transform.position = OriginalPos + Random.insideUnitSphere * CurrShakeIntensity;
            
                if(useRotation)
                {
                    transform.rotation = new Quaternion(OriginalRot.x + Random.Range(-CurrShakeIntensity, CurrShakeIntensity) * .2f,
                                                        OriginalRot.y + Random.Range(-CurrShakeIntensity, CurrShakeIntensity) * .2f,
                                                        OriginalRot.z + Random.Range(-CurrShakeIntensity, CurrShakeIntensity) * .2f,
                                                        OriginalRot.w + Random.Range(-CurrShakeIntensity, CurrShakeIntensity) * .2f );
                }
            }
            // With the defaults 0.3 and 0.02 the shake lasts about 15 frames, so its duration in
            // seconds depends on the frame rate.
            CurrShakeIntensity -= CurrShakeDecay;
        }
        else if(Shaking){
            Shaking = false;
            transform.position = OriginalPos;
            transform.rotation = OriginalRot;
        }

        if(staticZ){
            // Before any DoShake the recorded position is zero, so z is pinned to 0.
            transform.position = new Vector3(transform.position.x, transform.position.y, OriginalPos.z);
        }
	}

    public void DoShake()
    {
        // A call made during a shake records the already offset pose, which then becomes the pose
        // restored at the end.
        OriginalPos = transform.position;
        OriginalRot = transform.rotation;
        CurrShakeIntensity = ShakeIntensity;
        CurrShakeDecay = ShakeDecay;
        Shaking = true;
    }
}
