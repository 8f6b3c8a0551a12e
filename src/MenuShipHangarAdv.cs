/*
 * Initializes UIShipHangarAdv on open and shows the build tip only while the saved "hangarBuild"
 * flag is 0, then sets the flag to 1. State names map to its static state number; an unknown name
 * leaves the number unchanged but still refreshes.
 */
using UnityEngine;

public class MenuShipHangarAdv : MenuAnim {
	public override void OnOpen() {
		gameObject.GetComponent<UIShipHangarAdv>().Init();
		
		UserData userData = DataClass.Instance.userData;		
		if (FlagData.GetFlag("hangarBuild") == 0) {	
			MenuProvider.Instance.OpenTip("tip-hangarBuild");
			FlagData.SetFlag("hangarBuild", 1);
		}
	}
	
	public override void OnStateChange (string stateName) {
		switch(stateName)
		{
			case "hangar":	UIShipHangarAdv._stateNum = 0;	break;
			case "partsAssign":	UIShipHangarAdv._stateNum = 1;	break;
			case "crewAssign":	UIShipHangarAdv._stateNum = 2;	break;
			case "build": UIShipHangarAdv._stateNum = 5; break;
		}
		gameObject.GetComponent<UIShipHangarAdv>().RefreshUI();
	}
}
