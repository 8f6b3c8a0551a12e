/*
 * Swaps each tab's Image to activeSprite when selected and deactieSprite otherwise, one Image per
 * tab, so all tabs stay visible.
 */
using UnityEngine;
using UnityEngine.UI;
public class DCTabImageSelect : DCTab 
{
	public Image[] tabs;
	
	public Sprite activeSprite;
	public Sprite deactieSprite;
	
	public override int GetTabLength() {
		tabLength = tabs.Length;
		return tabLength;
	}
	
	public override void ActivateEntity(int num)
	{
		tabs[num].sprite = activeSprite;
	}
	
	public override void DeactivateEntity(int num)
	{
		tabs[num].sprite = deactieSprite;
	}
}
