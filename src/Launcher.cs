/*
 * Drives a ship weapon: Lock_on sets a target and starts firing, and FireProcess then alternates
 * between a burst of maxShotCount shots spaced timeBetweenBullets apart and a break of timeBreak
 * scaled by attack speed. Each shot aims every cannon and calls the subclass Fire, which spawns
 * projectiles or, far from the player fleet, takes the rest of the burst at once. The cannon list
 * is filled asynchronously by the Arrangement methods. EMP, nuclear or cloaking specials run on
 * their own 20 to 24 second cooldown while firing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Launcher : MonoBehaviour
{
	public SpaceFleetDataManager ssd;
	public Transform myTF;
	public string ID;
	public string UID;
	public int atk;
	public DCTeamType teamType;

	public List<Transform> cannon = new List<Transform>();
	public Transform target;

	/// <summary>
	/// 0 while a burst is being fired, 1 during the break that follows it.
	/// </summary>
	private int shotLevel;

	[System.NonSerialized]
	public float timer;
	private int shotCount;

	public bool isFire;

	public int maxShotCount;
	public float timeBetweenBullets = 0.15f;

	public float timeBreak;
	public float breakSpeed;

	public float finalBreakTime;

	public bool isHitEmp;

	public bool isPierce;
	public bool isION;
	public bool isNuclear;
	public bool isEMP;
	public bool isCloaking;

	/// <summary>
	/// Set to the current time plus 0 to 4 s after a special shot; the next special fires once
	/// Time.time passes it by 20 s.
	/// </summary>
	public float weaponCoolTime;

	Quaternion rot;

	AttachPointContainer attachPoint;

	void Start()
	{
		myTF = GetComponent<Transform>();
	}

	public void Init(string id, string uid, int atk, DCTeamType team,float breakSpeed = -1)
	{
		myTF = GetComponent<Transform>();
		ID = id;
		UID = uid;
		this.atk = atk;
		this.teamType = team;
		if (breakSpeed >= 0)
		{
			this.breakSpeed = breakSpeed;
		}

		// Ion and pierce flags come from the ship's addons only when uid is a StarShipData key;
		// otherwise they keep their previous values.
		if (StarShipData.dict.ContainsKey(uid))
		{
			StarShipData data = StarShipData.dict[uid];
			isION = data.CheckAddonCategoryID("laserIon");
			isPierce = data.CheckAddonCategoryID("laserPierce");
		}
	}

	public virtual void Update()
	{
		if (GameData.currentBattleState != GameData.BattleState.play)
		{
			return;
		}

		if (isFire == true)
		{
			FireProcess(Time.deltaTime);
		}
	}

	public virtual void SettingLauncher(int lev)
	{
	}

	public virtual void SettingLauncher(List<string> weaponList, bool isUILayer = false)
	{
		if (attachPoint == null)
			attachPoint = transform.parent.GetComponent<AttachPointContainer>();

		cannon.Clear();

		// count is the number of non-empty slots, at least 1, so each weapon gets atk / count: atk
		// 10 over 3 weapons gives 3 each.
		int count = 0;
		for (int i = 0; i < weaponList.Count; i++)
		{
			if (!string.IsNullOrEmpty(weaponList[i]))
			{
				count++;
			}
		}

		count = Mathf.Max(count, 1);
		for (int i = 0; i < weaponList.Count; i++)
		{
			if (!string.IsNullOrEmpty(weaponList[i]))
			{
				var pConst = ConstData<PartsConst>.dict[weaponList[i]];
				if (isUILayer)
				{
					ArrangementUILauncher(pConst, i);
				}
				else
				{
					ArrangementEmptyLauncher(pConst, i, count);
				}
			}
		}
	}
	public virtual void SettingUILauncher(int lev)
	{
	}

	public virtual void FireProcess(float deltaTime)
	{
		switch (shotLevel)
		{
			case 0:
				timer += deltaTime;
				// Lock_on sets timer to timeBetweenBullets, so the first shot fires on the next
				// call; with timeScale 0 no shot is taken even once the timer has reached the
				// threshold.
				if (timer >= timeBetweenBullets && Time.timeScale != 0)
				{
					timer = 0;

					// Beyond 1000 units from the player fleet, the rest of the burst is passed as
					// isOver with a shot count: maxShotCount 5 with 2 shots taken gives num 3, and
					// the burst ends.
					if (GameData.playerFleet != null && (GameData.playerFleet.position - myTF.position).sqrMagnitude > 1000000)
					{
						SetTargetPositon(true, Mathf.Max(maxShotCount - shotCount, 1));
						shotCount = maxShotCount;
					}
					else
					{
						SetTargetPositon(false);
						shotCount++;
					}

					if (shotCount >= maxShotCount)
					{
						shotLevel = 1;
						shotCount = 0;
						// Example: timeBreak 3 and a combined break speed of 50 give 3 / 1.5 = 2
						// s.
						finalBreakTime = timeBreak / CalcBreakSpeed();
					}
				}
				break;
			case 1:
				timer += deltaTime;
				if (timer >= finalBreakTime && Time.timeScale != 0)
				{
					timer = timeBetweenBullets;
					shotLevel = 0;
				}

				break;
		}

		// Only one special applies, EMP first, then nuclear, then cloaking.
		if (isEMP)
		{
			if (Time.time > weaponCoolTime + 20)
			{
				EmpFire();
			}
		}
		else if (isNuclear)
		{
			if (Time.time > weaponCoolTime + 20)
			{
				NuclearFire();
			}
		}
		else if (isCloaking)
		{
			if (Time.time > weaponCoolTime + 20)
			{
				CloakingFire();
			}
		}

	}

	/// <summary>
	/// Turns breakSpeed plus GameData.bonusAtkSpeed into a divisor: 50 gives 1.5, above 100 the
	/// value is divided by 50 so 150 gives 3, and at 100 both forms give 2.
	/// </summary>
	float CalcBreakSpeed()
	{
		var bonusBreakSpeed = breakSpeed + GameData.bonusAtkSpeed;

		if (bonusBreakSpeed > 100f)
			return bonusBreakSpeed / 50f;

		return 1f + bonusBreakSpeed / 100f;
	}

	/// <summary>
	/// Stops firing when the target is gone or hidden by cloaking or nebula; otherwise turns each
	/// cannon horizontally at the target with up to 1 degree of random yaw, then fires.
	/// </summary>
	public void SetTargetPositon(bool isOver, int num = 1)
	{
		if (target == null)
		{
			Lock_on(null);
			return;
		}

		SpaceShipDamage damage_comp = target.GetComponent<SpaceShipDamage>();

		if (damage_comp)
		{
			if (damage_comp.GetCloaking() || damage_comp.GetNebula())
			{
				Lock_on(null);
				return;
			}
		}

		for (int i = 0; i < cannon.Count; i++)
		{
			rot = Quaternion.LookRotation(target.position - cannon[i].position);
			rot.eulerAngles = new Vector3(0, rot.eulerAngles.y + UnityEngine.Random.Range(-1.0f, 1.0f), 0);
			cannon[i].rotation = rot;
		}
		Fire(isOver, num);
	}

	public virtual void Fire(bool isOver, int num = 1)
	{
	}

	public void Lock_on(Transform trans)
	{
		if (trans && !isHitEmp)
		{
			target = trans;
			isFire = true;
			timer = timeBetweenBullets;
		}
		else
		{
			target = null;
			isFire = false;
		}
	}

	/// <summary>
	/// Attaches the same prefab at every weapon point and gives each cannon the full attack, at
	/// least 1; an exception ends the loop, keeping cannons added so far.
	/// </summary>
	public void ArrangementLauncher(GameObject obj)
	{
		try
		{
			if (attachPoint == null)
				attachPoint = transform.parent.GetComponent<AttachPointContainer>();

			cannon.Clear();
			var ssdm = transform.parent.GetComponent<ShipMatManager>();

			for (int i = 0; i < attachPoint.weaponPoint.Count; i++)
			{
				var tf = attachPoint.AttachWeapon(obj, i);
				cannon.Add(tf);

				Cannon cs = tf.GetComponent<Cannon>();
				cs.Init(ID, UID, Mathf.Max(atk, 1), isPierce, isION, teamType);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Cannons are added as each load calls back, so list order follows callback order.
	/// </summary>
	public void ArrangementEmptyLauncher(PartsConst pConst, int pos, int count)
	{
		if (attachPoint == null)
			attachPoint = transform.parent.GetComponent<AttachPointContainer>();

		pConst.partsPrefabRsc.LoadAsync((path, obj) =>
		{
			try
			{
				var tf = attachPoint.AttachWeapon(obj as GameObject, pos);
				cannon.Add(tf);

				Cannon cs = tf.GetComponent<Cannon>();
				cs.Init(ID, UID, Mathf.Max(atk / count, 1), isPierce, isION, teamType);
			}
			catch
			{
			}
		});
	}

	/// <summary>
	/// Clears the list on every call, passes "UI" to AttachWeapon and skips Init, so these cannons
	/// carry no attack data.
	/// </summary>
	public void ArrangementUILauncher(PartsConst pConst, int pos)
	{
		if (attachPoint == null)
			attachPoint = transform.parent.GetComponent<AttachPointContainer>();

		cannon.Clear();
		pConst.partsPrefabRsc.LoadAsync((path, obj) =>
		{
			try
			{
				if (attachPoint == null)
					return;

				var tf = attachPoint.AttachWeapon(obj as GameObject, pos, "UI");
				cannon.Add(tf.transform);
			}
			catch
			{
			}
		});
	}

	void NuclearFire()
	{
		if (target == null)
		{
			return;
		}

		// Integer Random.Range excludes its upper bound, so the extra delay is 0 to 4 s.
		weaponCoolTime = Time.time + UnityEngine.Random.Range(0, 5);

		var bulletRotation = Quaternion.LookRotation(target.position - myTF.position);
		Transform clone = PoolManagerUtility.Spawn("bullet",
			  DCResourceProvider.Load<GameObject>("millileB002"), myTF.position, bulletRotation);
		var bullet = clone.GetComponent<Bullet>();
		bullet.ID = ID;
		bullet.UID = UID;
		bullet.atk = atk * 3;
		bullet.teamType = teamType;

		clone.transform.Translate(Vector3.forward * 40);
		
		PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("missileFire"), clone.position, clone.rotation);
	}


	void EmpFire()
	{
		if (target == null)
		{
			return;
		}

		weaponCoolTime = Time.time + UnityEngine.Random.Range(0, 5);

		var bulletRotation = Quaternion.LookRotation(target.position - myTF.position);
		Transform clone = PoolManagerUtility.Spawn("bullet",
			DCResourceProvider.Load<GameObject>("millileB001"), myTF.position, bulletRotation);
		var bullet = clone.GetComponent<Bullet>();
		bullet.ID = ID;
		bullet.UID = UID;
		bullet.atk = UnityEngine.Random.Range(5, 10);
		bullet.teamType = teamType;

		clone.transform.Translate(Vector3.forward * 40);
		
		PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("missileFire"), clone.position, clone.rotation);
	}

	void CloakingFire()
	{
		if (target == null)
		{
			return;
		}

		weaponCoolTime = Time.time + UnityEngine.Random.Range(0, 5);
		ssd.SkillActivatedCloaking(5, false);
	}
}
