/*
 * Public methods that take a sound name or no argument. They play a named sound at the origin or
 * at this object's position, shake the in-game camera at this position when a camera instance
 * exists, or deactivate the object.
 */
using UnityEngine;

public class AnimEvent : MonoBehaviour {
	

     public void SoundPop(string sndName)
     {
         DCUtility.SoundPopAtOrigin (sndName);
     }

     public void SoundPop3D(string sndName)
     {
         DCUtility.sound3DPop (sndName, transform.position,1);
     }

	public void ShakeCam()
	{
		if (InGameCamControl.Instance != null) {
			InGameCamControl.Instance.ShakeCamera (transform.position);
		}
	}

	public void ShakeCamNuke()
	{
		if (InGameCamControl.Instance != null) {
			InGameCamControl.Instance.ShakeCameraNuke (transform.position);
		}
	}

	public void DisableObj ()
	{
		gameObject.SetActive (false);
	}
}
