/*
 * Eases the anchor each frame toward facing the target on the horizontal plane, and keeps the last
 * valid heading when the two are almost on top of each other.
 */
using UnityEngine;

public class LookAtDirection : MonoBehaviour
{
    public Transform target;
    public Transform anchor;

    public float speed = 5.0f;

    Quaternion lastRotation;
    Quaternion desiredRotation;

    Vector3 diff;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
        if(target == null || anchor == null)
        {
            return;
        }

        diff = target.position - anchor.position;

        diff.y = 0.0f;

        // Below a squared length of 0.1 (about 0.32 units) the previous heading is kept, because
        // such a short offset gives no stable direction.
        if (diff.sqrMagnitude > 0.1f)
        {
            desiredRotation = Quaternion.LookRotation(diff, Vector3.up);
        }

        lastRotation = Quaternion.Slerp(lastRotation, desiredRotation, speed * Time.deltaTime);

        anchor.rotation = lastRotation;
    }
}
