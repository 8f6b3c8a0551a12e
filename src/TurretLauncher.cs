/*
 * Aims a turret's cannons at one locked target chosen from trigger contacts. Each frame it drops
 * the lock when the target is gone, inactive, out of range, cloaked or in a nebula. Missiles
 * entering the trigger take the lock even over an existing one; ships are picked only when no lock
 * exists. Fire either applies damage directly or makes each cannon shoot the target.
 */
using System;
using UnityEngine;

public class TurretLauncher : Launcher
{
	public override void Fire(bool isOver, int num = 1)
	{
		// When isOver, damage is applied without cannon effects and scaled by num: atk 5 with num
		// 3 deals 15.
		if (isOver)
		{
			SpaceShipDamage component = this.target.GetComponent<SpaceShipDamage>();
			if (component)
			{
				component.Damage(base.ID, base.UID, base.teamType, this.atk * (float)num, DCDamageType.att);
			}
		}
		else
		{
			for (int i = 0; i < this.cannon.Count; i++)
			{
				this.cannon[i].GetComponent<Cannon>().Fire(this.target);
			}
		}
	}

	public override void SettingLauncher(int lev)
	{
		// Only the first cannon is configured; its attack is the level, at least 1, and its own
		// ship is this launcher's parent.
		TurretCannon component = this.cannon[0].GetComponent<TurretCannon>();
		component.ID = base.ID;
		component.UID = base.UID;
		component.teamType = base.teamType;
		component.atk = Mathf.Max(lev, 1);
		component.myShip = base.transform.parent;
	}

	public override void Update()
	{
		base.Update();
		if (this.isTargeting)
		{
			if (this.lockonTF == null)
			{
				this.LockOff();
			}
			else if (!this.lockonTF.gameObject.activeSelf)
			{
				this.LockOff();
			}
			else
			{
				this.fireRange = (this.lockonTF.position - this.cannon[0].position).sqrMagnitude;
				// The check uses squared distance: 96100 is 310 squared, which matches the
				// TurretCannon ray length.
				if (this.fireRange >= this.doubleSearchDis)
				{
					this.LockOff();
				}
				else
				{
					SpaceShipDamage component = this.lockonTF.GetComponent<SpaceShipDamage>();
					if (component != null && (component.GetCloaking() || component.GetNebula()))
					{
						this.LockOff();
					}
				}
			}
		}
	}

	private void LockOff()
	{
		this.isTargeting = false;
		this.lockonTF = null;
		this.target = null;
		this.isFire = false;
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Missile"))
		{
			this.SetMissileTargeting(other.gameObject);
		}
		else if (this.lockonTF == null && other.transform.parent != null)
		{
			// The collider's parent is taken as the ship object, so ship colliders must sit one
			// level below it.
			this.SetTargeting(other.transform.parent.gameObject);
		}
	}

	private void SetMissileTargeting(GameObject clone)
	{
		MissileBullet component = clone.GetComponent<MissileBullet>();
		if (component != null && !component.ID.Equals(base.ID))
		{
			this.lockonTF = clone.transform;
			this.isTargeting = true;
			this.target = this.lockonTF;
			this.isFire = true;
		}
	}

	private void SetTargeting(GameObject clone)
	{
		if (clone.layer == LayerMask.NameToLayer("Shootable"))
		{
			SpaceShipDamage component = clone.GetComponent<SpaceShipDamage>();
			if (component != null && !component.ID.Equals(base.ID) && (component.teamType == DCTeamType.none || component.teamType != base.teamType) && !component.GetCloaking() && !component.GetNebula())
			{
				this.lockonTF = clone.transform;
				this.isTargeting = true;
				this.target = this.lockonTF;
				this.isFire = true;
			}
		}
	}

	private Transform lockonTF;
	private bool isTargeting;
	private float fireRange;
	private float doubleSearchDis = 96100f;
}
