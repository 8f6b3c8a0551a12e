/*
 * Spawns a pooled homing missile at fireRespone, applies the player-ship bonusAtk percentage to
 * its attack, hands it the target and plays a launch effect at the muzzle.
 */
using DG.Tweening;
using UnityEngine;

public class MissileCannon : Cannon
{
	public string bulletID;

	private Transform clone;
	private MissileBullet mb;

	public override void Fire(Transform target)
	{
		clone = PoolManagerUtility.Spawn("bullet",
			DCResourceProvider.Load<GameObject>(bulletID), fireRespone.position, fireRespone.rotation);

		mb = clone.GetComponent<MissileBullet>();
		mb.ID = ID;
		mb.UID = UID;
		mb.atk = (int)(atk * (ID.Equals("PlayerShip") ? 1 + GameData.bonusAtk / 100f : 1));
		mb.teamType = teamType;

		mb.SetTarget(target);

		PoolManagerUtility.Spawn("fx",
			DCResourceProvider.Load<GameObject>("missileFire"), fireRespone.position, fireRespone.rotation);
	}
}
