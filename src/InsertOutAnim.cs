/*
 * Moves an object in from, or out to, a point 300 units along local Z, with a warp sound and
 * effect. Awake stores the rest position and adds a stopped HoverAnim. InsertPlay pushes the
 * object 300 units back in Z, and Update then lerps it to rest with engine boost 2. On arrival
 * Update drops the boost and starts a hover around the rest point. ExcerptPlay, after a delay,
 * lerps the object 300 units forward and deactivates it near that target. An EngineControl must be
 * on the same object.
 */
using System.Collections;
using UnityEngine;

public class InsertOutAnim : MonoBehaviour
{
	public  float speed = 10f;
	Transform 	_ts;
	Vector3 	_initialPos;
	Vector3 	target;
	HoverAnim	hover;

	bool 		inPlay;
	bool 		outPlay;
	bool		isPtcPop;

	void Awake ()
	{
		_ts = transform;
		_initialPos = _ts.localPosition;

		// On an active object, AddComponent runs HoverAnim's Awake at once, so its centre is this
		// rest position. Stop kills the tween its OnEnable started.
		hover = gameObject.AddComponent<HoverAnim> ();
		hover.Stop ();
	}

	void Update ()
	{
		if (inPlay)
        {
            // Each frame this closes a deltaTime*speed share of the remaining gap, so the approach
            // slows and needs the snap below. Example: at 60 fps with speed 10, about a sixth of
            // the gap is closed per frame.
            _ts.localPosition = Vector3.Lerp(_ts.localPosition, target, Time.deltaTime * speed);

            // A sqrMagnitude of 300 is about 17.3 units; isPtcPop limits this effect to one spawn
            // per approach.
            if (!isPtcPop && (_ts.localPosition - target).sqrMagnitude < 300)
            {
                PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("warpIn"), _ts.position, _ts.rotation);
                isPtcPop = true;
            }

            // Within about 1.73 units the move ends and the position snaps to the target.
            if ((_ts.localPosition - target).sqrMagnitude < 3)
            {
                inPlay = false;
                _ts.localPosition = target;
                GetComponent<EngineControl>().SetBoostPow(0);

                hover.range = new Vector3(2f, 2f, 2f);
                hover.speed = 11f;
                hover.easeType = DG.Tweening.Ease.Linear;
                hover.Play();
            }
        }
        else if (outPlay)
        {
            _ts.localPosition = Vector3.Lerp(_ts.localPosition, target, Time.deltaTime * speed);

            // The exit stops about 17.3 units short of its target and the object is deactivated
            // there.
            if ((_ts.localPosition - target).sqrMagnitude < 300)
            {
                PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("warpIn"), _ts.position, _ts.rotation);

                outPlay = false;
                gameObject.SetActive(false);
            }
        }
	

	}

	public void InsertPlay (float time)
	{
        StartCoroutine(WaitPlay(time));
	}

    IEnumerator WaitPlay(float time)
    {
        // The offset is applied before the wait, so the object sits pushed back during the delay.
        _ts.localPosition = new Vector3(_ts.localPosition.x, _ts.localPosition.y, _ts.localPosition.z - 300);

        yield return new WaitForSeconds(time);
        
        DCUtility.soundPopAtOrigin("warp", 1.7f);

        target = _initialPos;
        inPlay = true;
        isPtcPop = false;
        GetComponent<EngineControl>().SetBoostPow(2);
    }

	/// <summary>
	/// Immediate variant: it also activates the object and spawns an effect at the start point.
	/// isPtcPop is reset, so a second effect spawns near arrival.
	/// </summary>
	public void InsertPlay ()
	{
		gameObject.SetActive(true);
		hover.Stop();
		
		_ts.localPosition = new Vector3 (_ts.localPosition.x, _ts.localPosition.y, _ts.localPosition.z - 300);

		DCUtility.soundPopAtOrigin ("warp", 1.7f);

		target = _initialPos;
		inPlay = true;
		isPtcPop = false;
		GetComponent<EngineControl>().SetBoostPow(2);
        PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("warpIn"), _ts.position, _ts.rotation);
    }

	public void ExcerptPlay (float time)
	{
        StartCoroutine(WaitOutPlay(time));
	}
    IEnumerator WaitOutPlay(float time)
    {
        yield return new WaitForSeconds (time);
        hover.Stop();

        DCUtility.soundPopAtOrigin("warp", 1.7f);

        // The target is measured from the position at the end of the wait, so any hover offset
        // carries into the exit.
        target = new Vector3(_ts.localPosition.x, _ts.localPosition.y, _ts.localPosition.z + 300);
        outPlay = true;
        GetComponent<EngineControl>().SetBoostPow(2);
    }
}
