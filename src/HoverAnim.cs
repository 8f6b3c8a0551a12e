/*
 * Loops the local position through a random closed path around the starting point using DOTween.
 * Play kills any tween on the transform and builds ten points, each within plus or minus range on
 * every axis of the position captured in Awake. It then starts an endlessly restarting Catmull-Rom
 * path tween that lasts speed seconds per loop.
 */
using UnityEngine;
using DG.Tweening;

public class HoverAnim : MonoBehaviour
{
	public Vector3 	range;
	public float   	speed;
	public Ease    	easeType;
	public bool		isRealtime;
	
	Vector3 		_initialPos;
	Vector3[] 		_path;
	Transform 		_ts;

	void Awake ()
	{
		_ts = transform;
		_initialPos = _ts.localPosition;
	}

	void OnEnable()
	{
		Play();
	}

	Vector3[] GetPath ()
	{
		// Fallback for when _ts is not yet set; it takes the current local position as the centre.
		if (_ts == null)
        {
            _ts = transform;
            _initialPos = _ts.localPosition;
        }

        Vector3[] path = new Vector3[10];
		for (int i = 0; i < 9; ++i) {
			path [i] = _initialPos + new Vector3 (Random.Range (-range.x, range.x), Random.Range (-range.y, range.y), Random.Range (-range.z, range.z));
		}
		
		// Ending on the first point lets each Restart loop continue without a jump.
		path [9] = path [0];
		
		return path;
	}

	void AnimStart()
    {
        if (_ts == null)
        {
            _ts = transform;
            _initialPos = _ts.localPosition;
        }

		_ts.SetLocalPosition(_path[0]);
		_ts.DOLocalPath (_path, speed, PathType.CatmullRom, PathMode.Full3D, 10, Color.green)
            .SetLoops (-1, LoopType.Restart)
            .SetEase(easeType)
            .SetUpdate(isRealtime);
	}

	public void Play ()
	{
		// Killing the old tween first stops repeated Play calls, such as one on each OnEnable,
		// from stacking tweens.
		_ts.DOKill ();
		_path = GetPath ();
		AnimStart ();
	}

	public void Stop ()
	{
		_ts.DOKill ();
	}

}
