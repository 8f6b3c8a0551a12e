/*
 * Spawns a pulse bullet aimed straight from fireRespone at the target, with the player-ship
 * bonusAtk percentage applied to its attack.
 */
using DG.Tweening;
using UnityEngine;

public class PulseCannon : Cannon
{
	public string bulletId;

	private Quaternion rot;
	private Transform clone;
	private Bullet bullet;

	public override void Fire(Transform target)
	{
		rot = Quaternion.LookRotation(target.position - fireRespone.position);

		clone = PoolManagerUtility.Spawn("bullet",
 DCResourceProvider.Load<GameObject>(bulletId), fireRespone.position, rot);
		bullet = clone.GetComponent<Bullet>();
		bullet.ID = ID;
		bullet.UID = UID;
		bullet.atk = (int)(atk * (ID.Equals("PlayerShip") ? 1 + GameData.bonusAtk / 100f : 1));
		bullet.teamType = teamType;
		
		// Starts the bullet 10 units along its aim so it appears ahead of the muzzle; the muzzle
		// flash keeps fireRespone's own rotation.
		clone.transform.Translate(Vector3.forward * 10);
		
		PoolManagerUtility.Spawn("fx",
			DCResourceProvider.Load<GameObject>("pulseFire"), fireRespone.position, fireRespone.rotation);
	}
}
