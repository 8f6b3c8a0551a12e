/*
 * Drives the local scale of anchor, or of this object when none is set, from animCurve evaluated
 * at seconds since the component was enabled. Each selected axis gets the curve value times
 * multiplier, and the other axes keep the scale read in Awake. ignoreTimeScale switches to the
 * real-time clock, so the animation also runs while time is paused or scaled.
 */
using UnityEngine;

public class LocalScaleAnim : MonoBehaviour {
	
	public GameObject anchor;
	public AnimationCurve animCurve;
	public float multiplier = 1f;
	public bool x;
	public bool y;
	public bool z;

    public bool ignoreTimeScale;

    float startTime;
	Transform anchorTransform;
	float localScaleX;
	float localScaleY;
	float localScaleZ;

	void Awake ()
	{
		// The unselected axes are read only once here, so later outside changes to them are
		// overwritten every frame.
		if (anchor == null)
		{
			anchor = this.gameObject; 
		}

		anchorTransform = anchor.transform;
		localScaleX = anchorTransform.localScale.x;
		localScaleY = anchorTransform.localScale.y;
		localScaleZ = anchorTransform.localScale.z;
	}

	void OnEnable()
	{
        // Restarts the curve from time 0 on each enable.
        startTime = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;

		if (anchor == null)
		{
			anchor = this.gameObject; 
		}

        // Applied at once so the first frame already shows the curve's start value. Example: a
        // curve value of 0.5 with multiplier 2 gives a scale of 1 on the selected axes.
        float r = animCurve.Evaluate(0);
        anchorTransform.localScale = new Vector3(x ? r * multiplier : localScaleX,
                                                 y ? r * multiplier : localScaleY, 
                                                 z ? r * multiplier : localScaleZ);
	}

	void Update () 
	{      
        // Past the last key, the curve's wrap mode decides the value.
        float r = animCurve.Evaluate((ignoreTimeScale ? Time.realtimeSinceStartup : Time.time) - startTime);
      
        anchorTransform.localScale = new Vector3(x ? r * multiplier : localScaleX,
                                                 y ? r * multiplier : localScaleY,
                                                 z ? r * multiplier : localScaleZ);
	}
}
