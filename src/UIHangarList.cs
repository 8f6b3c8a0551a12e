/*
 * Switches the hangar menu between the ship-selection list (mode 0) and the build list (mode 1),
 * copying the mode into FsmSub._hangarMode and selecting the matching tab.
 */
using UnityEngine;

public class UIHangarList : MonoBehaviour, IMenuAnimEventReceiver {
	public static int _stateNum = 0;
	
	public DCTab[] stateTab;
	public UIShipSelectList selectList;
	public UIShipBuildList buildList;

	public void DoOnOpen () {
		
	}
	public void DoOnClose () {
		
	}

	/// <summary>
	/// An unrecognised state keeps the previous mode, which is static and so survives reopening,
	/// but the UI is still refreshed.
	/// </summary>
	public void DoOnStateChange(string state) {
		switch(state) {
		case "hangar": _stateNum = 0; break;
		case "build": _stateNum = 1; break;
		}
		UpdateUI();
	}

	void UpdateUI() {
		switch(_stateNum) {
		case 0:
			selectList.enabled = true;
			buildList.enabled = false;
			break;
		case 1: 
			buildList.enabled = true;
			selectList.enabled = false;
			break;
		}
		FsmSub._hangarMode = _stateNum;
		
		for(int i=0; i<stateTab.Length; i++) stateTab[i].TabSelect(_stateNum);
	}
	
	void OnDisable() {
		selectList.enabled = false;
		buildList.enabled = false;
	}
}
