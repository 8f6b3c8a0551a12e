/*
 * Sets a TrailRenderer's time to zero each time the object is enabled. After trailResetFrame
 * Update calls, it restores the time saved in Awake, so the trail starts drawing again.
 */
using UnityEngine;

public class TrailOpt : MonoBehaviour
{
    private TrailRenderer trail;
    //当前剩余帧数
    private int resetFrame;
    public int trailResetFrame = 2;
    
    private float mTime;

    void Awake()
    {
        trail = GetComponent<TrailRenderer>();
        if (trail != null)
        {
            // Awake runs before any OnEnable, so the original time is saved before it is first
            // zeroed.
            mTime = trail.time;
        }
    }

    void OnEnable()
    {
        if (trail != null)
        {
            trail.enabled = true;
            trail.time = 0;
            // With the default 2, the first Update leaves 1 and the second restores the time. A
            // value of zero or less never restores it.
            resetFrame = trailResetFrame;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (resetFrame > 0 && trail != null)
        {
            //刷新计数
            resetFrame -= 1;
            //计数 完毕 设置 原始值
            if (resetFrame <= 0)
            {
                //设置原始值
                trail.time = mTime;
                resetFrame = 0;
            }
        }
    }
}
