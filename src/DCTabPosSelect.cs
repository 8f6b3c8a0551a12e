/*
 * Moves one marker object, selectObj, onto the selected tab plus posOffset, hiding it when the
 * selection is out of range; the tab objects themselves are left untouched.
 */
using UnityEngine;
using DG.Tweening;


public class DCTabPosSelect : DCTab 
{
	public GameObject[] tabs;
	public GameObject selectObj;
	public Vector3 posOffset;
	
	public bool animateSelect;
	
	public bool isWorldCood;

	
	public override int GetTabLength() {
		tabLength = tabs.Length;
		return tabLength;
	}
	
	/// <summary>
	/// Range-checked, so the -2 from TabAllActive or an index beyond tabs gives null.
	/// </summary>
	public override GameObject GetCurrentTabObject() {
		if(currentTabs<0 || currentTabs >= tabs.Length) return null;
		
		return tabs[currentTabs];
	}
	
	
	public override void OutOfRange()
	{
		
		selectObj.SetActive(false);
	}
		
	
	public override void ActivateEntity(int num)
	{
		
		selectObj.SetActive(true);
		
		
			// World mode adds posOffset in world space; local mode first converts the tab's world
			// position into selectObj's parent space, so posOffset is in parent units and
			// selectObj needs a parent.
			if(isWorldCood) {
				
				
				if(animateSelect) {
					
					// Killing the previous 0.1 s tween stops a fast reselection from leaving two
					// moves competing.
					DOTween.Kill(selectObj.transform);
					
					selectObj.transform.DOMove(tabs[num].transform.position + posOffset, 0.1f).SetEase(Ease.InOutSine);
					
				} else {
					
					selectObj.transform.position = (tabs[num].transform.position + posOffset);
					
				}
				
			} else {
				Vector3 pos = selectObj.transform.parent.InverseTransformPoint(tabs[num].transform.position);
				
				
				if(animateSelect) {
					
					DOTween.Kill(selectObj.transform);
					
					selectObj.transform.DOLocalMove(pos + posOffset, 0.1f).SetEase(Ease.InOutSine);
					
				} else {
					
					selectObj.transform.localPosition = (pos + posOffset);
					
				}
			}
		
		
	}
	
	public override void DeactivateEntity(int num)
	{
		
	}
}
