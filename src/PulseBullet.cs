/*
 * On impact, applies its attack as att damage to the hit ship if there is one, then returns to the
 * pool with an impact effect and sound.
 */
using DG.Tweening;
using UnityEngine;

public class PulseBullet : Bullet
{
	public override void DestroyBullet(Vector3 pos, SpaceShipDamage ssd)
	{
		if (ssd != null)
		{
			ssd.Damage(ID, UID, teamType, atk, DCDamageType.att);
		}

		PoolManagerUtility.Despawn("bullet", transform);
		PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("pulseDmg"), pos, Quaternion.identity);

		DCUtility.sound3DPop("pulse-end", transform.position,1.7f);
	}
}
