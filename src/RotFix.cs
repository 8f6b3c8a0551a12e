/*
 * Every frame, sets the world euler angle to zero on each flagged axis and to the current local
 * angle on the others.
 */
using UnityEngine;

public class RotFix : MonoBehaviour {
    public bool x, y, z;
    Transform target;

    private void OnEnable() {
        target = transform;
    }

    void Update() {
        transform.eulerAngles = new Vector3(x ? 0 : transform.localEulerAngles.x, y ? 0 : transform.localEulerAngles.y, z ? 0 : transform.localEulerAngles.z);
    }
}
