/*
 * Draws a debug IMGUI panel: a status label and two buttons that each request a purchase and show
 * the returned id and success flag in the label.
 */
using UnityEngine;

public class GUITestButton : MonoBehaviour {

	private string str;

	Rect rect = new Rect();

	void OnGUI () 
	{	
		GUI.skin.button.fontSize = 35;
		
		rect.x		= 20;
		rect.y = Screen.height / 10;
		rect.width = Screen.width * 0.3f;
		rect.height= Screen.height*0.1f*2.0f / 3.0f;
		
		GUI.Label(rect, str);

		// Each control sits one row height plus 10 pixels below the previous one.
		rect.y = rect.y + rect.height + 10;
		if(GUI.Button(rect, "park 1"))
		{
			PurchaseHandler.Instance.BuyItem(OBJECTPRICE.NON_CONSUMABLE_PARK1, (id, success) => {
				str = id + " : " + success;
			});
		}
		
		rect.y = rect.y + rect.height + 10;
		if(GUI.Button(rect, "park 4"))
		{
			PurchaseHandler.Instance.BuyItem(OBJECTPRICE.NON_CONSUMABLE_PARK4, (id, success) => {
				str = id + " : " + success;
			});
		}
	}
}
