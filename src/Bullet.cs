/*
 * Moves a projectile each frame by raycasting over the step it is about to travel, ending it on a
 * valid hit or when its lifetime runs out. Motion and impact effects come from the RotateBullet
 * and DestroyBullet hooks, which do nothing in this class.
 */
using System;
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public virtual void OnEnable()
	{
		if (this.myTf == null)
		{
			this.myTf = base.GetComponent<Transform>();
		}
		// Recomputed on every enable so the raycast always reaches at least as far as the front
		// marker.
		this.minDis = 0f;
		if (this.myTFFront)
		{
			this.minDis = Vector3.Distance(this.myTFFront.position, this.myTf.position);
		}
		this.spawnTime = Time.time;
	}

	private void Update()
	{
		this.RotateBullet(Time.deltaTime);
		if (!this.CheckCollider(Time.deltaTime) && Time.time - this.spawnTime > this.lifeTime)
		{
			this.DestroyBullet(this.myTf.position, null);
		}
	}

	public virtual bool CheckCollider(float deltaTime)
	{
		this.deltaDist = this.speed * Time.deltaTime;
		this.nextPosition = this.myTf.position + this.myTf.forward * this.deltaDist;
		this.shootRay.origin = this.myTf.position;
		this.shootRay.direction = this.myTf.forward;
		// The ray length is raised to minDis but the move stays speed × deltaTime: at speed 100
		// and a 0.02 s frame the bullet moves 2 units while a minDis of 5 makes the ray check 5.
		if (this.minDis > 0f && this.deltaDist < this.minDis)
		{
			this.deltaDist = this.minDis;
		}
		bool result;
		if (Physics.Raycast(this.shootRay, out this.shootHit, this.deltaDist, this.mask))
		{
			string id = this.ID;
			SpaceShipDamage component = this.shootHit.transform.GetComponent<SpaceShipDamage>();
			if (component != null)
			{
				id = component.ID;
			}
			// A hit without SpaceShipDamage leaves id equal to this.ID and takes this pass-through
			// branch, so the later branches only see a non-null component.
			if (id.Equals(this.ID))
			{
				this.target = null;
				this.myTf.position = this.nextPosition;
				result = false;
			}
			else if (component.teamType != DCTeamType.TTNone && component.teamType == this.teamType)
			{
				this.target = null;
				this.myTf.position = this.nextPosition;
				result = false;
			}
			else if (component.CheckEvade(this.damageType))
			{
				this.target = null;
				this.myTf.position = this.nextPosition;
				result = false;
			}
			else
			{
				this.DestroyBullet(this.shootHit.point, component);
				result = true;
			}
		}
		else
		{
			this.myTf.position = this.nextPosition;
			result = false;
		}
		return result;
	}

	public virtual void RotateBullet(float deltaTime)
	{
	}

	public virtual void DestroyBullet(Vector3 pos, SpaceShipDamage ssd)
	{
	}

	[NonSerialized]
	public Transform myTf;

	public Transform myTFFront;

	public string ID;

	public string UID;

	public int atk;

	public Transform target;

	public DCTeamType teamType;

	public DCDamageType damageType;

	public LayerMask mask = -1;

	private float minDis;

	public float speed;

	public float lifeTime;

	private float spawnTime;

	private float deltaDist;

	private Vector3 nextPosition;

	private Ray shootRay;

	private RaycastHit shootHit;
}
