/*
 * Fires one pooled laser bullet from fireRespone toward the target, using a fixed ion prefab when
 * isION is set. Player-ship attack is raised by GameData.bonusAtk percent and truncated: atk 25
 * with bonus 10 gives (int)27.5 = 27.
 */
using UnityEngine;

public class LaserCannon : Cannon
{
	public string bulletID;

	public LaserCannon()
	{
	}

	public override void Fire(Transform target)
	{
		string id = bulletID;
		if (isION)
			id = "laserB-ion";

		Transform clone = PoolManagerUtility.Spawn("bullet",
		DCResourceProvider.Load<GameObject>(id),
		fireRespone.position, fireRespone.rotation);

		LaserBullet laserB = clone.GetComponent<LaserBullet>();
		laserB.ID = ID;
		laserB.UID = UID;
		laserB.atk = (int)(atk * (ID.Equals("PlayerShip") ? 1 + GameData.bonusAtk / 100f : 1));
		laserB.isION = isION;
		laserB.isPierce = isPierce;
		laserB.teamType = teamType;
		laserB.retentionTime = retentionTime;
		laserB.SetFireTarget(transform, target);
		laserB.Fire();
	}
}
