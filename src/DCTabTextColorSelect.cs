/*
 * Colors one UI Text per tab, activeColor for the selected tab and deactieColor for all others, as
 * driven by DCTab.TabSelect.
 */
using UnityEngine;

using UnityEngine.UI;

public class DCTabTextColorSelect : DCTab 
{
	public Text[] tabs;
	
	public Color activeColor;
	public Color deactieColor;
	
	public override int GetTabLength() {
		tabLength = tabs.Length;
		return tabLength;
	}
	
	public override void ActivateEntity(int num)
	{
		tabs[num].color = activeColor;
	}
	
	public override void DeactivateEntity(int num)
	{
		tabs[num].color = deactieColor;
	}
}
