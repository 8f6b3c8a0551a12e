/*
 * Uses the same contact rules as the EMP missile, but on contact despawns and leaves a nuclear
 * splash that deals its attack as missile damage.
 */
using DG.Tweening;
using UnityEngine;

public class MissileNuclearBullet : Bullet
{
	public override void DestroyBullet(Vector3 pos, SpaceShipDamage ssd)
	{
		PoolManagerUtility.Despawn("bullet", transform);

		GameObject nuclearPrefab = DCResourceProvider.Load<GameObject>("nuclearDmg");

		Transform empClone = PoolManagerUtility.Spawn("fx", nuclearPrefab, pos, Quaternion.identity, null, true);
		if (empClone == null)
		{
			Debug.Log("nuclearObj");
		}
		else
		{
			SplashAttack splash = empClone.GetComponent<SplashAttack>();
			splash.SettingAttack(ID, UID, teamType, atk, DCDamageType.missile);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Shootable"))
		{

			// A parent without SpaceShipDamage keeps otherID equal to ID, so no hit is registered
			// and other_ssd is never dereferenced.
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
