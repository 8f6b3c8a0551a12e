/*
 * Each frame, turns this object to face the player fleet on the horizontal plane, keeping its own
 * height so it yaws without tilting.
 */
using UnityEngine;

public class MoveNearToPlayerFleet : MonoBehaviour {
	private Transform myTf;
	void Awake() {
		myTf = transform;
	}
	void Update () {
		if (GameData.playerFleet == null)
			return;
	
		Vector3 lookPos = new Vector3(GameData.playerFleet.position.x, myTf.position.y, GameData.playerFleet.position.z);

		myTf.LookAt ( lookPos );
	}
}
