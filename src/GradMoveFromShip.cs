/*
 * Each frame, snaps this object to a 200-unit grid under the player fleet at height -20. For
 * example, fleet x 450 gives 400, and truncation toward zero sends -450 to -400.
 */
using UnityEngine;

public class GradMoveFromShip : MonoBehaviour {

    private Transform tf;

    void Start()
    {
        tf = GetComponent<Transform>();
    }

    void Update()
    {
        if (GameData.playerFleet)
        {
            tf.position = new Vector3((int)(GameData.playerFleet.position.x * 0.005f) * 200, -20, (int)(GameData.playerFleet.position.z * 0.005f) * 200);
        }
    }
}
