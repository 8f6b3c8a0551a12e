/*
 * Fires every cannon at the target, or, when isOver, applies atk times num straight to it as
 * missile-type damage.
 */
using UnityEngine;

public class VulcanLauncher : Launcher
{
	public override void Fire(bool isOver, int num = 1)
	{
		if (isOver)
		{
			SpaceShipDamage component = this.target.GetComponent<SpaceShipDamage>();
			if (component)
			{
				component.Damage(base.ID, base.UID, base.teamType, this.atk * (float)num, DCDamageType.missile);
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
}
