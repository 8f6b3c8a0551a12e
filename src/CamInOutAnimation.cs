/*
 * Moves a camera between two reference poses. InterPlay goes from outObject's local pose to
 * inObject's, OuterPlay goes the other way, and Update interpolates both position and rotation
 * over the chosen duration. The endpoints are read when a play starts.
 */
using UnityEngine;
using DG.Tweening;

public class CamInOutAnimation : MonoBehaviour {

    public Transform inObject;
    public Transform outObject;

    public Transform camTF;

    Vector3[] _path;
    Quaternion[] _rot;

    public float speed;
    float duration;
    float prog;

    public Ease easeType;

    bool isPlay;

	// Update is called once per frame
	void Update ()
    {
        if(isPlay)
        {
            // speed holds the seconds left and is reset by each play; with duration 1, after 0.25
            // s it is 0.75 and prog is 0.25. Lerp clamps prog, so any overshoot on the last frame
            // lands on the end pose.
            speed -= Time.deltaTime;
            prog = 1 - speed / duration;
            camTF.localPosition = Vector3.Lerp(_path[0], _path[1], prog);
            camTF.localRotation = Quaternion.Lerp(_rot[0], _rot[1], prog);
            if(speed <= 0)
            {
                isPlay = false;
            }
        }
	}

    Vector3[] GetInPath()
    {
        Vector3[] path = new Vector3[2];
        path[0] = outObject.localPosition;
        path[1] = inObject.localPosition;
        return path;
    }

    Vector3[] GetOutPath()
    {
        Vector3[] path = new Vector3[2];
        path[0] = inObject.localPosition;
        path[1] = outObject.localPosition;
        return path;
    }

    Quaternion[] GetInAngle()
    {
        Quaternion[] rot = new Quaternion[2];
        rot[0] = outObject.localRotation;
        rot[1] = inObject.localRotation;
        return rot;
    }

    Quaternion[] GetOutAngle()
    {
        Quaternion[] rot = new Quaternion[2];
        rot[0] = inObject.localRotation;
        rot[1] = outObject.localRotation;
        return rot;
    }

    public void InterPlay(float duration = 1.0f)
    {
        this.duration = duration;
        speed = duration;

        _path = GetInPath();
        _rot = GetInAngle();

        isPlay = true;
    }

    public void OuterPlay(float duration = 1.0f)
    {
        this.duration = duration;
        speed = duration;

        _path = GetOutPath();
        _rot = GetOutAngle();

        isPlay = true;
    }
}
