/*
 * Shows the selected tab's sprite in one shared Image, optionally resizing the Image to the
 * sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;



public class DCTabImageAssign : DCTab 
{
	public Sprite[] tabs;
	public Image targetImage;
	public bool makeNativeSize = false;
	
	public override int GetTabLength() {
		tabLength = tabs.Length;
		return tabLength;
	}
	
	public override void ActivateEntity(int num)
	{
		targetImage.sprite = tabs[num];
		if(makeNativeSize)
			targetImage.SetNativeSize();
	}
	
	/// <summary>
	/// Nothing to undo, since the next activation replaces the sprite; an out-of-range selection
	/// keeps the last one shown.
	/// </summary>
	public override void DeactivateEntity(int num)
	{
		
	}
}
