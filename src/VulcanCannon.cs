/*
 * Fires a hitscan shot: spawns the muzzle flash at fireRespone, casts up to 700 units toward the
 * target, and damages the first listed ship that is neither this shooter nor on its team. The
 * impact effect spawns at that hit.
 */
using System;
using UnityEngine;

public class VulcanCannon : Cannon
{
	public override void Fire(Transform target)
	{
		PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("vulcanFire"), this.fireRespone.position, this.fireRespone.rotation, null, false);
		this.shootRay.origin = this.fireRespone.position;
		this.shootRay.direction = target.position - this.fireRespone.position;
		if (this.CheckObjectPosition(out this.endPoint))
		{
			PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("vulcanDmg"), this.endPoint, Quaternion.identity, null, false);
		}
	}

	private bool CheckObjectPosition(out Vector3 pos)
	{
		Vector3 point = Vector3.zero;
		string text = string.Empty;
		this.shootHits = Physics.RaycastAll(this.shootRay, this.searchDis, this.mask);
		{
			for (int i = 0; i < this.shootHits.Length; i++)
			{
				text = base.ID;
				SpaceShipDamage component = this.shootHits[i].transform.GetComponent<SpaceShipDamage>();
				// Hits without SpaceShipDamage leave text equal to base.ID, so the next check
				// skips them before it reads the team.
				if (component != null)
				{
					text = component.ID;
				}
				if (!text.Equals(base.ID) && (component.teamType == DCTeamType.none || component.teamType != base.teamType))
				{
					pos = this.shootHits[i].point;
					// Damage is the flat atk, with no bonus.
					component.Damage(base.ID, "Vulcan", base.teamType, this.atk, DCDamageType.att);
					return true;
				}
			}
		}
		pos = this.shootRay.origin + this.shootRay.direction * this.searchDis;
		return false;
	}

	public LayerMask mask = -1;

	private Ray shootRay;
	private RaycastHit[] shootHits;
	private Vector3 endPoint;
	private float searchDis = 700f;
}
