/*
 * Tints pairs of sprite renderers with activeColor or deactieColor, tab n using renderers 2n and
 * 2n+1.
 */
using UnityEngine;

public class DCTab2SprColorSelect : DCTab 
{
	public SpriteRenderer[] tabs;
	
	public Color activeColor;
	public Color deactieColor;
	
	public override int GetTabLength() {
		// Integer division drops an odd last renderer: 5 renderers give 2 tabs and renderer 4 is
		// never tinted.
		tabLength = tabs.Length/2;
		return tabLength;
	}
	
	public override void ActivateEntity(int num)
	{
		tabs[num*2].color = activeColor;
		tabs[num*2+1].color = activeColor;
	}
	
	public override void DeactivateEntity(int num)
	{
		tabs[num*2].color = deactieColor;
		tabs[num*2+1].color = deactieColor;
	}
}
