using UnityEngine;

/// <summary>
/// Spin the attached object at a constant speed.
/// </summary>
public class SpinFixedCurve : MonoBehaviour
{
    public Vector3 rotationsPerSecond = new Vector3(0f, 0f, 0f);

    public AnimationCurve xCurve;
    public AnimationCurve yCurve;
    public AnimationCurve zCurve;

    public bool ignoreTimeScale;
    public bool executeInEditorMode;

    Transform mTrans;
    float oldRealTime;
    float realDelta;
    Rigidbody rigid;
    float startTime;

    void OnEnable()
    {
        rigid = GetComponent<Rigidbody>();
        mTrans = transform;
        // startTime resets on every enable, so the curves restart from time 0.
        startTime = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
    }

    void FixedUpdate()
    {
        // With a Rigidbody the rotation runs here; otherwise it runs in Update.
        if (Application.isPlaying || executeInEditorMode)
        {
            if (rigid != null)
            {
                ApplyDelta(ignoreTimeScale ? Time.fixedUnscaledDeltaTime : Time.fixedDeltaTime);
            }
        }
        
    }

    /// <summary>
    /// The curves are read at seconds since enable and added to rotationsPerSecond; the sum is
    /// scaled by delta*360, so both are turns per second.
    /// </summary>
    public void ApplyDelta(float delta)
    {
        delta *= 360f;

        float t = (ignoreTimeScale ? Time.realtimeSinceStartup : Time.time) - startTime;

        // Example: a curve value of 0.25 with a delta of 0.02 s adds 1.8 degrees to the turn of
        // rotationsPerSecond.
        Vector3 speed = (rotationsPerSecond +
            new Vector3(xCurve.Evaluate(t), yCurve.Evaluate(t), zCurve.Evaluate(t))) * delta;

        Quaternion rot = Quaternion.Euler(speed);

        if (mTrans == null) return;
        mTrans.rotation = mTrans.rotation * rot;
    }

    void Update()
    {
        realDelta = Time.realtimeSinceStartup - oldRealTime;
        oldRealTime = Time.realtimeSinceStartup;

        if (rigid == null)
        {
            ApplyDelta(ignoreTimeScale ? realDelta : Time.smoothDeltaTime);
        }
    }
}
