/*
 * Banks the object's local roll to +20° or -20° when the tilt set by SetTilt is positive or
 * negative, and back to level when it is zero. Each change restarts a Slerp that runs about one
 * second. Returning to level waits 0.2 s so brief zero readings do not cause shaking.
 */
using UnityEngine;

public class TiltControl : MonoBehaviour
{
    private Transform tf;
    private int tilt;
    private int currentTilt;
    private float time;
    private float antiShake;
    /// <summary>
    /// Target rotation the Slerp moves toward.
    /// </summary>
    private Quaternion rotation = Quaternion.identity;

    void Start()
    {
        tf = GetComponent<Transform>();
        tilt = currentTilt = 0;
        time = antiShake = 0;
    }

    void Update()
    {
        if (tilt > 0)
        {
            if (currentTilt != tilt)
            {
                currentTilt = tilt;
                time = 0.0f;
                antiShake = 0;    
                rotation.eulerAngles = new Vector3(0, 0, 20);
            }
        }
        else if (tilt < 0)
        {
            if (currentTilt != tilt)
            {
                currentTilt = tilt;
                time = 0.0f;
                antiShake = 0;
                rotation.eulerAngles = new Vector3(0, 0, -20);
            }
        }
        else
        {
            // Zero input must build up more than 0.2 s of antiShake before the target changes to
            // level.
            if (currentTilt != tilt)
            {
                antiShake += Time.deltaTime;
                if (antiShake > 0.2f)
                {
                    currentTilt = tilt;
                    time = 0.0f;
                    antiShake = 0;
                    rotation.eulerAngles = Vector3.zero;
                }
            }
        }

        // time is the Slerp factor applied from the current rotation each frame, so the motion
        // eases out. Once time passes 1, updates stop until the next change.
        if (time < 1.0f)
        {
            time += Time.deltaTime;
            tf.localRotation = Quaternion.Slerp(tf.localRotation, rotation, time);
        }
    }

    /// <summary>
    /// Only the sign of the value matters to Update.
    /// </summary>
    public void SetTilt(int tilt)
    {
        this.tilt = tilt;
    } 
}
