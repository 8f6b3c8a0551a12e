/*
 * Fires a hitscan turret shot. One raycast places the muzzle flash on the hull of the owning ship.
 * A second raycast, from the firing point toward the target, damages the first opposing missile or
 * ship in the hit list and places the impact effect there. TurretLauncher.SettingLauncher supplies
 * myShip, ID, team and atk before use.
 */
using System;
using UnityEngine;

public class TurretCannon : Cannon
{
	public override void Fire(Transform target)
	{
		// Casts from the target back toward the own ship; the flash spawns only where that ray
		// strikes myShip's own collider.
		if (this.CheckMyShipPosition(target.position, this.myShip.position, out this.firePoint))
		{
			PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("vulcanFire"), this.firePoint, Quaternion.LookRotation(-this.shootRay.direction), null, false);
		}
		Vector3 position = target.position;
		if (this.CheckObjectPosition(this.fireRespone.position, position, out this.endPoint))
		{
			PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("vulcanDmg"), this.endPoint, Quaternion.identity, null, false);
		}
	}

	private bool CheckMyShipPosition(Vector3 startPos, Vector3 endPos, out Vector3 pos)
	{
		this.shootRay.origin = startPos;
		this.shootRay.direction = endPos - startPos;
		this.shootHits = Physics.RaycastAll(this.shootRay, this.searchDis, this.mask);

		for (int i = 0; i < this.shootHits.Length; i++)
		{
			if (this.shootHits[i].transform == this.myShip)
			{
				pos = this.shootHits[i].point;
				return true;
			}
		}
		pos = endPos;
		return false;
	}

	private bool CheckObjectPosition(Vector3 startPos, Vector3 endPos, out Vector3 pos)
	{
		string text = string.Empty;
		this.shootRay.origin = startPos;
		this.shootRay.direction = endPos - startPos;

		// Ships with ID "PlayerShip" get GameData.bonusAtk as a percent bonus: atk 10 with
		// bonusAtk 20 deals 12.
		float num = this.atk * ((!base.ID.Equals("PlayerShip")) ? 1f : (1f + GameData.bonusAtk / 100f));
		SpaceShipDamage component2;
		this.shootHits = Physics.RaycastAll(this.shootRay, this.searchDis, this.mask);

		for (int i = 0; i < this.shootHits.Length; i++)
		{
			text = base.ID;

			MissileBullet component = this.shootHits[i].transform.GetComponent<MissileBullet>();
			if (component)
			{
				text = component.ID;
				// Skips projectiles fired by this shooter and those on the same team; a team of
				// none always counts as hostile.
				if (!text.Equals(base.ID) && (component.teamType == DCTeamType.none || component.teamType != base.teamType))
				{
					pos = this.shootHits[i].point;
					component.Damage(base.ID, base.teamType, num);
					return true;
				}
			}
			else
			{
				component2 = this.shootHits[i].transform.GetComponent<SpaceShipDamage>();

				if (component2 != null && component2.ID.Equals(base.ID) == false)
				{
					if (component2.teamType == DCTeamType.none || component2.teamType != base.teamType)
					{
					pos = this.shootHits[i].point;
					component2.Damage(base.ID, base.UID, base.teamType, num, DCDamageType.att);
					return true;
					}
				}
			}
		}
		// On a miss, reports the point searchDis along the normalised ray, although Fire spawns
		// nothing for it.
		pos = this.shootRay.origin + this.shootRay.direction * this.searchDis;
		return false;
	}

	public LayerMask mask = -1;

	private Ray shootRay;
	private RaycastHit[] shootHits;
	private Vector3 endPoint;
	private Vector3 firePoint;
	private float searchDis = 310f;
	public Transform myShip;
}
