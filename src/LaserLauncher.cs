/*
 * Launcher whose beams are toggled: each regular shot alternately starts the beams on all cannons
 * or stops them, and beams are also stopped when firing ends or the target is lost.
 */
using UnityEngine;

public class LaserLauncher : Launcher
{
	bool isLaserFire;
	float effectsDisplayTime = 0.5f;

	private void Update()
	{
		// Runs the fire cycle with no battle-state check; once isFire drops, beams still on are
		// switched off a single time.
		if (isFire == true)
		{
			FireProcess(Time.deltaTime);
		}
		else if (isLaserFire == true)
		{
			isLaserFire = false;
			for (int i = 0; i < cannon.Count; i++)
			{
				cannon[i].GetComponent<Cannon>().StopFire();
			}
		}
	}

	public override void FireProcess(float deltaTime)
	{
		base.FireProcess(deltaTime);
		// Lock_on(null) inside the base cycle clears target, so a beam left running on a lost
		// target is shut off here.
		if (isLaserFire && target == null)
		{
			isLaserFire = false;
			for (int i = 0; i < cannon.Count; i++)
			{
				cannon[i].GetComponent<Cannon>().StopFire();
			}
		}
	}

	public override void Fire(bool isOver, int num = 1)
	{
		if (target == null)
		{
			return;
		}

		if (isOver)
		{
			SpaceShipDamage damage_comp = target.GetComponent<SpaceShipDamage>();
			if (damage_comp)
				damage_comp.Damage(ID, UID, teamType, atk * num, DCDamageType.laser);
		}
		else
		{
			// Shots alternate between starting and stopping the beams, and each beam's retention
			// time equals the shot interval.
			if (isLaserFire)
			{
				isLaserFire = false;
				for (int i = 0; i < cannon.Count; i++)
				{
					cannon[i].GetComponent<Cannon>().StopFire();
				}
			}
			else
			{
				isLaserFire = true;
				for (int i = 0; i < cannon.Count; i++)
				{
					cannon[i].GetComponent<Cannon>().SetRetentionTime(timeBetweenBullets);
					cannon[i].GetComponent<Cannon>().Fire(target);
				}

				DCUtility.sound3DPop("laser-shot", transform.position, 2f);
			}
		}
	}

	public override void SettingLauncher(int lev)
	{
		// Level 3 selects the key "laser-03"; cannons are attached once the prefab load calls
		// back.
		CannonConst cConst = ConstData<CannonConst>.dict[string.Format("laser-{0:00}", lev)];
		cConst.cannonPrefabRsc.LoadAsync((path, obj) =>
		{
			ArrangementLauncher(obj as GameObject);
		});
	}
}
