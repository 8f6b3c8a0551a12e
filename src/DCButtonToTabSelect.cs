/*
 * On click asks the assigned DCTab to select the tab at selectNum.
 */
using UnityEngine;

public class DCButtonToTabSelect : DCButtonToAction {
	
	public DCTab tabSelect;
	public int selectNum;
	
	public override void ButtonAct()
	{
		tabSelect.TabSelect(selectNum);
	}
	
}
