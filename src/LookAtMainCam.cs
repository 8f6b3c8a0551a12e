/*
 * Turns an object toward the main camera with an extra rotation and can scale it by its z distance
 * in front of the camera, updating every frame in editor and play. The camera is found by tag only
 * when none is assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookAtMainCam : MonoBehaviour
{
	public Transform mainCam;
	public bool useLookAt = false;
	public Vector3 rotOffset;

	public bool useScale = false;
	public float multiplier;
	private Transform trans;

	void OnEnable()
	{

		if (mainCam == null)
		{
			var camObj = GameObject.FindGameObjectWithTag("MainCamera");
			if (camObj != null)
				mainCam = camObj.transform;
		}

		trans = transform;
	}
	
	void Update()
	{
		if (mainCam == null)
			return;

		if (useLookAt)
		{
			trans.LookAt(mainCam);
			trans.Rotate(rotOffset);
		}

		if (useScale)
		{
			if(trans.position.z <= mainCam.position.z)
				return;
			
			// Distance is in units of the camera's distance from z = 0: with the camera at z -10
			// and the object at z 5, (5+10)/10 = 1.5, which is then multiplied by multiplier.
			float distance = (trans.position.z - mainCam.position.z)/-mainCam.position.z;
			
			trans.localScale = Vector3.one * distance * multiplier;
		}
	}
}
