/*
 * Homing missile that first wobbles around a heading near world up for a random time from
 * wobbleTimeRange, then turns toward its target over turningTime and finally tracks it. OnEnable
 * resets this state each time the object is enabled, as pooled bullets are reused. DestroyBullet
 * applies missile damage to a given ship, while damage taken from other sources wears down atk and
 * destroys the missile at zero.
 */
using DG.Tweening;
using UnityEngine;

public class MissileBullet : Bullet
{
	private float targetDis;

	private State state;

	protected enum State
	{
		Wobbling,
		Turning,
		Targeting
	}

	protected Vector3 wobbleVector;
	protected Vector3 targetWobbleVector;
	protected float wobbleDuration;
	private float currentTime;

	public float wobbleMagnitude = 7;
	public float wobbleDirectionChangeSpeed = 4;

	private float wobbleChangeTime;

	public Vector2 wobbleTimeRange = new Vector2(1, 2);

	static readonly Collider[] s_Enemies = new Collider[64];

	public float attackRange = 2;
	public float turningTime = .5f;

	public override void OnEnable()
	{
		base.OnEnable();
		wobbleDuration = Random.Range(wobbleTimeRange.x, wobbleTimeRange.y);
		state = State.Wobbling;
		currentTime = 0f;
		wobbleChangeTime = 0f;
		speed = 50;
	}

	/// <summary>
	/// Unit vector to the target, or the current forward when the target is gone so the missile
	/// keeps straight.
	/// </summary>
	protected Vector3 GetHeading()
	{
		Vector3 heading;
		if (target)
			heading = (target.position - myTf.position);
		else
			heading = myTf.forward;
		return heading.normalized;
	}
	public override void RotateBullet(float deltaTime)
	{
		switch (state)
		{
			case State.Targeting:
				// speed doubles as the turn rate: at 60 fps deltaTime * 200 is about 3.3, which
				// Lerp clamps to 1, so the missile snaps onto the target line each frame.
				myTf.rotation = Quaternion.Lerp(myTf.rotation, Quaternion.LookRotation(GetHeading()), deltaTime * speed);
				break;

			case State.Turning:
				// Uses Time.deltaTime rather than the passed deltaTime; the lerp fraction reaches
				// 1 at turningTime, ending the turn facing the target.
				currentTime += Time.deltaTime;
				var targetRotation = Quaternion.LookRotation(GetHeading());
				myTf.rotation = Quaternion.Lerp(myTf.rotation, targetRotation, currentTime / turningTime);

				if (currentTime >= turningTime)
				{
					state = State.Targeting;
					speed = 200;
				}

				break;

			case State.Wobbling:
				currentTime += deltaTime;
				if (currentTime >= wobbleDuration)
				{
					state = State.Turning;
					currentTime = 0;
				}

				// With wobbleDirectionChangeSpeed 4, a new random tilt of up to wobbleMagnitude
				// degrees on x and y is picked every 0.25 s, and the growing fraction eases the
				// tilt from zero toward it.
				wobbleChangeTime += deltaTime * wobbleDirectionChangeSpeed;
				if (wobbleChangeTime >= 1f)
				{
					wobbleChangeTime = 0f;
					targetWobbleVector = new Vector3(Random.Range(-wobbleMagnitude, wobbleMagnitude), Random.Range(-wobbleMagnitude, wobbleMagnitude), 0f);
					wobbleVector = Vector3.zero;
				}
				wobbleVector = Vector3.Lerp(wobbleVector, targetWobbleVector, wobbleChangeTime);

				myTf.rotation = Quaternion.LookRotation(Quaternion.Euler(wobbleVector) * Vector3.up);
				break;
		}
	}

	public void SetTarget(Transform target)
	{
		this.target = target;
	}

	public override void DestroyBullet(Vector3 pos, SpaceShipDamage ssd)
	{
		if (ssd != null)
		{
			ssd.Damage(ID, UID, teamType, atk, DCDamageType.missile);
		}

		PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("missileDmg"), pos, Quaternion.identity);
		DCUtility.sound3DPop("missile-end", transform.position, 1.7f);
		PoolManagerUtility.Despawn("bullet", transform);
	}

	public void Damage(string id, DCTeamType team, float damage)
	{
		// Damage from a known same-team source or from this missile's own ID is ignored; otherwise
		// it is truncated and subtracted from atk, so 30 minus 12.7 leaves 18, and at 0 or below
		// the missile is destroyed without hitting a ship.
		if (team != DCTeamType.Unknown && team == teamType)
		{
			return;
		}
		if (!ID.Equals(id))
		{
			atk -= (int)damage;
			if (atk <= 0)
			{
				DestroyBullet(myTf.position, null);
			}
		}
	}
}
