/*
 * Keeps the build list's filter choice in a static field that survives re-enabling; a button press
 * stores it, highlights the tab and broadcasts it through OnFilterChange.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIShipBuildFilter :MonoBehaviour { 
	public static int _filterNum = 0;
	public static DCAction<int> OnFilterChange;
	public DCTab filterTab;
	
	void OnEnable() {
		UpdateUI(); 
	}
	
	void UpdateUI() {
		filterTab.TabSelect(_filterNum);
	}
	
	public void ButtonAct_Filter(int num) {
		_filterNum = num;
		UpdateUI();
		OnFilterChange.doAction(_filterNum);
	}
	
}
