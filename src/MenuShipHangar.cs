/*
 * Maps menu state names to UIShipHangar's static mode (hangar 0, detail 1) and refreshes it; other
 * names keep the mode.
 */
using UnityEngine;

public class MenuShipHangar : MenuAnim
{
	public override void OnOpen()
	{
		gameObject.GetComponent<UIShipHangar>().Init();
	}
	
	public override void OnStateChange (string stateName)
	{
		switch(stateName)
		{
			case "hangar":
					UIShipHangar.modeNum = 0;
					break;
			case "detail":
					UIShipHangar.modeNum = 1;
					break;
		}
		gameObject.GetComponent<UIShipHangar>().RefreshUI();
	}
	
}
