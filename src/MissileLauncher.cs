/*
 * Each shot fires every cannon at the target with one launch sound, or deals atk * num missile
 * damage directly when isOver is set; SettingLauncher loads the cannon prefab for a level, so
 * level 7 gives "missile-07".
 */
using UnityEngine;

public class MissileLauncher : Launcher
{
	public Transform bulletPrefabs;

	public override void Fire(bool isOver, int num = 1)
	{
		if (isOver)
		{
			SpaceShipDamage damage_comp = target.GetComponent<SpaceShipDamage>();
			if (damage_comp)
				damage_comp.Damage(ID, UID, teamType, atk * num, DCDamageType.missile);
		}
		else
		{
			for (int i = 0; i < cannon.Count; i++)
			{
				cannon[i].GetComponent<Cannon>().Fire(target);
			}
			DCUtility.sound3DPop("missile-shot", transform.position, 1.7f);
		}
	}

	public override void SettingLauncher(int lev)
	{
		CannonConst cConst = ConstData<CannonConst>.dict[string.Format("missile-{0:00}", lev)];
		cConst.cannonPrefabRsc.LoadAsync((path, obj) =>
		{
			ArrangementLauncher(obj as GameObject);
		});
	}
}
