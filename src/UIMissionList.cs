using UnityEngine;

/// <summary>
/// The mission list (menu MenuMissionList). Each slot holds its mission and whether it is a daily
/// one in its inspector; the slots are refreshed every time the list is shown.
/// </summary>
public class UIMissionList : MonoBehaviour
{
	public MissionSlot[] slots;

	void OnEnable()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].Init(slots[i].missionData, slots[i].isDaily);
		}
	}
}
