/*
 * Heals ships of a fleet: SetFleetData must run first, creating one spray effect per repair slot
 * plus a self-repair effect and starting the timer. Every breakTime seconds Repair heals each
 * tracked ship and, while a slot is free, takes one more ship from the fleet manager. Each frame
 * the sprays are pointed at the tracked ships, with the self effect shown instead when a tracked
 * ship is this object's parent. The ship list and transform list stay index-aligned, and
 * RemoveSHipList removes a ship from both.
 */
using UnityEngine;
using System.Collections.Generic;

public class RepairMechanic : MonoBehaviour
{
	SpaceFleetDataManager fleetDataManager;
	public float breakTime;

	List<SpaceShipDamage> ssDamageList = new List<SpaceShipDamage>();
	List<Transform> ssDamageTrans = new List<Transform>();

	List<Transform> repairSprayTrans;
	List<GameObject> repairSpray;

	GameObject selfRepairSpray;

	private int maxRepairCount = 1;
	private int atk;
	private float breakSpeed;
	bool isRepair;
	float timer;

	public void SetFleetData(SpaceFleetDataManager fManager, int atk, int count, float breakSpeed = -1)
	{
		fleetDataManager = fManager;
		this.atk = atk;
		maxRepairCount = count;
		if (breakSpeed >= 0)
		{
			this.breakSpeed = breakSpeed;
		}
		isRepair = true;

		// Reset to 2 s on each setup, overriding any value set in the inspector.
		breakTime = 2;
		timer = 0;

		repairSprayTrans = new List<Transform>();
		repairSpray = new List<GameObject>();
		for (int i = 0; i < maxRepairCount; i++)
		{
			var spray = DCResourceProvider.InstancePrefab("repairSpray");
			repairSpray.Add(spray);
			repairSprayTrans.Add(spray.transform);
			spray.transform.SetParentAndReset(transform);
			spray.SetActive(false);
		}

		var selfSpray = DCResourceProvider.InstancePrefab("selfRepairSpray");
		selfSpray.transform.SetParentAndReset(transform);
		selfRepairSpray = selfSpray;
		selfRepairSpray.SetActive(false);
	}

	void Update()
	{
		RepairEffectUpdate();

		if (isRepair)
		{
			timer += Time.deltaTime;
			if (timer >= breakTime && Time.timeScale != 0)
			{
				// Subtracting keeps the overshoot, so a 2.1 s timer leaves 0.1 s toward the next
				// tick.
				timer -= breakTime;
				Repair();
			}
		}
	}

	void RepairEffectUpdate()
	{
		bool isSelfRepair = false;

		for (int i = 0; i < maxRepairCount; i++)
		{
			if (i < ssDamageList.Count)
			{
				if (ssDamageList[i] != null)
				{
					// A tracked ship that is this object's parent gets the self effect instead of
					// a directed spray.
					if (ssDamageTrans[i] != transform.parent)
					{
						if (!repairSpray[i].activeSelf)
							repairSpray[i].SetActive(true);
						repairSprayTrans[i].LookAt(ssDamageTrans[i]);
					}
					else
					{
						isSelfRepair = true;
						repairSpray[i].SetActive(false);
					}
				}
			}
			else
			{
				if (i >= ssDamageList.Count)
				{
					if (repairSpray[i].activeSelf)
						repairSpray[i].SetActive(false);
				}
			}
		}

		selfRepairSpray.SetActive(isSelfRepair);
	}


	void Repair()
	{
		if (ssDamageList.Count > 0)
		{
			// Walks backwards, so removing the current entry during the loop would not shift
			// entries still to be visited.
			for (int i = ssDamageList.Count - 1; i >= 0; i--)
			{
				if (ssDamageList[i] != null)
				{
					ssDamageList[i].Recovery(atk, this);
				}
			}
		}

		// At most one new ship is added per tick, and it is healed at once.
		if (ssDamageList.Count < maxRepairCount)
		{

			SpaceShipDamage ssd = fleetDataManager.GetRecoveryData();
			if (ssd != null)
			{
				ssd.Recovery(atk, this);
				ssDamageList.Add(ssd);
				ssDamageTrans.Add(ssd.transform);
			}
		}
	}

	public void RemoveSHipList(SpaceShipDamage list)
	{
		ssDamageList.Remove(list);
		ssDamageTrans.Remove(list.transform);
	}

	/// <summary>
	/// Tells each tracked ship that still exists that its repairer is gone.
	/// </summary>
	void OnDestroy()
	{
		for (int i = 0; i < ssDamageList.Count; i++)
		{
			if (ssDamageList[i])
			{
				ssDamageList[i].RepairShipDestroy();
			}
		}
	}

}
