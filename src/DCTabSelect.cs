/*
 * Shows only the selected tab's GameObject and hides the rest; null slots are skipped.
 */
using UnityEngine;

public class DCTabSelect : DCTab 
{
	public GameObject[] tabs;
	
	
	
	public override int GetTabLength() {
		tabLength = tabs.Length;
		return tabLength;
	}
	
	public override void ActivateEntity(int num)
	{
		
		if(tabs[num] != null)
			tabs[num].SetActive(true);
		
	}
	
	public override void DeactivateEntity(int num)
	{
		
		if(tabs[num] != null)
			tabs[num].SetActive(false);
		
	}
	
	/// <summary>
	/// Checks only for negative values, so currentTabs at or above tabs.Length makes the array
	/// access throw.
	/// </summary>
	public override GameObject GetCurrentTabObject() {
		if(currentTabs<0) return null;
		
		return tabs[currentTabs];
	}
}
