/*
 * Rotates the object by rotationsPerSecond full turns per second, plus a random offset within plus
 * or minus rotationRandomRange that is drawn on each enable. With a Rigidbody on the object, the
 * turn is applied in FixedUpdate using the fixed step. Without one, it is applied in Update using
 * real elapsed time or Time.smoothDeltaTime.
 */
using UnityEngine;

/// <summary>
/// Spin the attached object at a constant speed.
/// </summary>
public class SpinFixed : MonoBehaviour
{
    public Vector3 rotationsPerSecond = new Vector3(0f, 0f, 0f);
    public Vector3 rotationRandomRange = new Vector3(0f, 0f, 0f);
    public bool ignoreTimeScale;

    Vector3 realRotationPerSecond;
    Transform mTrans;
    float oldRealTime;
    float realDelta;
    Rigidbody rigid;

    void OnEnable()
    {
        rigid = GetComponent<Rigidbody>();

        mTrans = transform;
        realRotationPerSecond = rotationsPerSecond +  new Vector3(Random.Range(-rotationRandomRange.x, rotationRandomRange.x), Random.Range(-rotationRandomRange.y, rotationRandomRange.y), Random.Range(-rotationRandomRange.z, rotationRandomRange.z));
    }

    void FixedUpdate()
    {
        // The Rigidbody is looked up in OnEnable, so adding or removing one later takes effect
        // only after the component is enabled again.
        if (Application.isPlaying && rigid != null)
        {
            ApplyDelta(ignoreTimeScale ? Time.fixedUnscaledDeltaTime : Time.fixedDeltaTime);
        }
            
    }

    public void ApplyDelta(float delta)
    {
        // Turns become degrees: 0.5 on Y with a 0.02 s step gives 0.5 * 0.02 * 360 = 3.6 degrees.
        delta *= 360f;
        Quaternion rot = Quaternion.Euler(realRotationPerSecond * delta);

        if (mTrans == null) return;
        // Multiplying on the right turns the object about its own local axes.
        mTrans.rotation = mTrans.rotation * rot;
    }

    void Update()
    {
        // Measured every frame, even with a Rigidbody; the first measure starts from an
        // oldRealTime of 0.
        realDelta = Time.realtimeSinceStartup - oldRealTime;
        oldRealTime = Time.realtimeSinceStartup;

        if (rigid == null)
        {
            ApplyDelta(ignoreTimeScale ? realDelta : Time.smoothDeltaTime);
        }
    }
}
