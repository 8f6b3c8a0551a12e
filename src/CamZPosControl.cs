/*
 * Moves its camera along local z by an amount set by screen aspect and field of view: once on the
 * second frame after enabling, then every frame if everyFrame is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CamZPosControl : MonoBehaviour
{
	private Camera cam;
	private Transform myTrans;

	public Vector2 defaultScreenSize = new Vector2(768, 1360);

	public bool everyFrame;
	private int tryCount;
	
	private void OnEnable()
	{
		tryCount = 0;
	}

	private void UpdateCam()
	{
		if (myTrans == null)
		{
			myTrans = this.transform;
		}
		
		if (cam == null)
		{
			cam = this.GetComponent<Camera>();
		}
		
		// The fit height is the reference height or the reference width scaled to the screen's
		// aspect, whichever is larger. For a 1080x1920 screen, 768/1080*1920 = 1365.3, which is
		// above 1360, so it is used; z then becomes -(h/2)*tan(fov).
		float screenH = Mathf.Max(defaultScreenSize.y, (defaultScreenSize.x / Screen.width) * Screen.height);
		myTrans.localPosition = new Vector3(0, 0,
			-(screenH / 2) * Mathf.Tan(Mathf.Deg2Rad * cam.fieldOfView));
	}
	
	private void Update()
	{
		if (tryCount < 1)
		{
			tryCount++;
			return;
		}
		
		if (tryCount == 1)
		{
			this.UpdateCam();
			tryCount++;
			return;
		}

		if (tryCount > 1 && everyFrame)
		{
			this.UpdateCam();
		}
	}
}
