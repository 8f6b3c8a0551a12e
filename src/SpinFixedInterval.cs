/*
 * Turns the object by a fixed Euler step, rotationsPerSecond in degrees, whenever more than
 * interval seconds have built up, then resets the timer. The timer advances in FixedUpdate when
 * the object has a Rigidbody and in Update otherwise. ignoreTimeScale chooses unscaled or real
 * time over scaled time.
 */
using UnityEngine;

/// <summary>
/// Spin the attached object at a constant speed.
/// </summary>
public class SpinFixedInterval : MonoBehaviour
{
    public Vector3 rotationsPerSecond = new Vector3(0f, 0f, 0f);
    public bool ignoreTimeScale;
    public float interval;

    Transform mTrans;
    float oldRealTime;
    float realDelta;

    float timer;

    void Start()
    {
        mTrans = transform;
    }

    void FixedUpdate()
    {
        if (GetComponent<Rigidbody>() != null)
        {
            timer += ignoreTimeScale ? Time.fixedUnscaledDeltaTime : Time.fixedDeltaTime;

            // With an interval of 0 or less, any positive step causes a turn on every update.
            if (timer > interval)
            {
                // Resetting to 0 drops the excess: with an interval of 1 and steps of 0.3 s, a
                // turn happens every 1.2 s.
                timer = 0;
                ApplyDelta();
            }
        }
    }

    public void ApplyDelta()
    {
        // The vector is used directly as Euler degrees per step, with no time scaling.
        Quaternion rot = Quaternion.Euler(rotationsPerSecond);
        mTrans.rotation = mTrans.rotation * rot;
    }

    void Update()
    {
        realDelta = Time.realtimeSinceStartup - oldRealTime;
        oldRealTime = Time.realtimeSinceStartup;

        // The Rigidbody is checked every frame; while one is present, timing moves to FixedUpdate.
        if (GetComponent<Rigidbody>() == null)
        {
            timer += ignoreTimeScale ? realDelta : Time.smoothDeltaTime;

            if (timer > interval)
            {
                timer = 0;
                ApplyDelta();
            }
        }
    }
}
