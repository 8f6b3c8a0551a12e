/*
 * Holds static drag-source fields and converts screen pixels into UI-anchor coordinates centred on
 * the middle of the screen.
 */
using UnityEngine;

public class UIDragDropManage : MonoBehaviour
{
	public static string dragFromID = null;
	public static int dragFromIndex;
	public static string dragFromGroup;
	public static Vector2 screenSize;
	public static Vector2 uiSize;
	
	public static void CalcDragPosOffset(string uiAnchorName)
	{
		
		uiSize = UIAnchor.GetUIAnchor(uiAnchorName).screenScale;
		screenSize = new Vector3(Screen.width,Screen.height);

		
	}
	public static void ReleaseTarget()
	{
		dragFromID = null;
		dragFromGroup = null;
		dragFromIndex = -1;
	}
	
	public static Vector3 GetDragOffsetedPos(Vector3 inputPos)
	{

		// Needs CalcDragPosOffset first to fill screenSize and uiSize. For example, x 1440 on a
		// 1920-wide screen gives (0.75 - 0.5) * uiSize.x, a quarter of the UI width right of
		// centre.
		return new Vector3((inputPos.x / screenSize.x - 0.5f)*uiSize.x, (inputPos.y / screenSize.y - 0.5f)*uiSize.y,0);
	}
}
