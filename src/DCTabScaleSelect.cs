/*
 * Marks the selected tab by scaling its object to activateScle and all others to deactivateScale,
 * instantly or with a 0.1 s tween.
 */
using UnityEngine;
using DG.Tweening;

public class DCTabScaleSelect : DCTab 
{
	public GameObject[] tabs;
	public Vector3 activateScle;
	public Vector3 deactivateScale;
	
	public bool animateSelect;
	
	public override int GetTabLength() {
		tabLength = tabs.Length;
		return tabLength;
	}
	
	public override void ActivateEntity(int num)
	{
		
		if(animateSelect) {
			
			// Any tween still running on this tab is killed first, so a quick reselect does not
			// let an old scale tween finish last.
			DOTween.Kill(tabs[num].transform);
			tabs[num].transform.DOScale(activateScle, 0.1f).SetEase(Ease.InOutSine);
			
		} else {
			
			tabs[num].transform.localScale = (activateScle);
			
		}
				
	}
	
	public override void DeactivateEntity(int num)
	{


		
		if(animateSelect) {
			
			DOTween.Kill(tabs[num].transform);
			tabs[num].transform.DOScale(deactivateScale, 0.1f).SetEase(Ease.InOutSine);
			
		} else {
			
			tabs[num].transform.localScale = (deactivateScale);
			
		}
		
		
	}
}
