/*
 * Missile that, on touching a Shootable collider whose parent ship has another ID and is on
 * another or unknown team, despawns and leaves an EMP splash carrying its attack.
 */
using DG.Tweening;
using UnityEngine;

public class MissileEMPBullet : Bullet
{
	public override void DestroyBullet(Vector3 pos, SpaceShipDamage ssd)
	{
		PoolManagerUtility.Despawn("bullet", transform);

		GameObject empPrefab = DCResourceProvider.Load<GameObject>("empDmg");

		Transform empClone = PoolManagerUtility.Spawn("fx", empPrefab, pos, Quaternion.identity, null, true);
		if (empClone == null)
		{
			Debug.Log("empDmg");
		}
		else
		{
			SplashAttack splash = empClone.GetComponent<SplashAttack>();
			splash.SettingAttack(ID, UID, teamType, atk, DCDamageType.emp);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Shootable"))
		{

			// Without a SpaceShipDamage on the parent, otherID stays equal to ID, so the checks
			// below skip it and other_ssd is never read.
			string otherID = ID;
			SpaceShipDamage other_ssd = other.transform.parent.GetComponent<SpaceShipDamage>();
			if (other_ssd != null)
				otherID = other_ssd.ID;

			if (!otherID.Equals(ID))
			{
				if (other_ssd.teamType == DCTeamType.Unknown || other_ssd.teamType != teamType)
				{
					DestroyBullet(myTf.position, other_ssd);
				}
			}
		}
	}
}
