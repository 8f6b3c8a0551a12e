/*
 * Stores the chosen category's base ship id statically for UIShipBuildTree.OnEnable, then switches
 * to build state 1.
 */
using UnityEngine;

public class UIShipCategory : MonoBehaviour {
	public static string buildId;
	
	public void ButtonAct_selectCategory(int num) {
		UISub.Instance.StateChangeShipBuild(1);
		
	}
	
	public void SelectSlot(UIShipCategoryEntity slot) {
		buildId = slot.baseShipId;
		UISub.Instance.StateChangeShipBuild(1);
	}
}
