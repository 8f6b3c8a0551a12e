using UnityEngine;


public class MyShipPosMark : MonoBehaviour {

	public Transform mark;
	
	// Update is called once per frame
	void Update () {
		// Reset every frame so the mark stays upright whatever this object's rotation.
		mark.rotation = Quaternion.identity; 

	}
}
