/*
 * Tab bar that switches between the mineral and gas mine menus. The static currentTabNum keeps the
 * chosen tab. ButtonAct_tabSelect ignores taps in crew mode, before the menu is ready, or on the
 * current tab. StateChange opens the chosen menu and closes the other. MineStateChange forwards
 * crew mode to the open panel's UIResMineAdv and slides the tab bar.
 */
using UnityEngine;
using DG.Tweening;

public class UIResourceTab : MonoBehaviour 
{
	#region fields

	public static UIResourceTab Instance;

	/// <summary>
	/// Static, so it survives closing and reopening the menu.
	/// </summary>
	public static int currentTabNum;

	public int mineState;

	public string mineralMenu;

	public string gasMenu;

	public DCTab tabPos;

	public DCTab tabColor;

	public RectTransform tabAnchor;

	private IMenu imenu;

	#endregion

	#region main

	private void Awake()
	{
		Instance = this;
		imenu = gameObject.GetComponent<IMenu>();
	}

	public void OnOpen()
	{
		DOTween.Kill(tabAnchor);
		tabAnchor.anchoredPosition = Vector2.zero;
	}

	#endregion

	#region state

	public void StateChange()
	{
		tabPos.TabSelect(currentTabNum);
		tabColor.TabSelect(currentTabNum);
		
		switch (currentTabNum)
		{
		case 0:
			MenuProvider.Instance.OpenMenu(mineralMenu);
			MenuProvider.Instance.CloseMenu(gasMenu);
			break;
		case 1:
			MenuProvider.Instance.OpenMenu(gasMenu);
			MenuProvider.Instance.CloseMenu(mineralMenu);
			break;
		}
	}

	public void MineStateChange(int num)
	{
		switch (num)
		{
		case 0:
			mineState = 0;
			// Forwards the state to the UIResMineAdv on the current tab's menu. The tab bar then
			// slides to x 0, or to x -500 in crew mode, over 0.15 s.
			MenuProvider.Instance.GetMenu(currentTabNum == 0 ? mineralMenu : gasMenu).GetComponent<UIResMineAdv>().StateChange(0);
			
			DOTween.Kill(tabAnchor);
			tabAnchor.DOAnchorPosX(0, 0.15f);
			break;
		case 1:
			mineState = 1;
			MenuProvider.Instance.GetMenu(currentTabNum == 0 ? mineralMenu : gasMenu).GetComponent<UIResMineAdv>().StateChange(1);
			
			DOTween.Kill(tabAnchor);
			tabAnchor.DOAnchorPosX(-500, 0.15f);
			break;
		}
	}

	#endregion

	#region button act

	public void ButtonAct_tabSelect(int num)
	{
		if (mineState == 1) return;
		
		// Taps are ignored until the menu reports a state of 2 or higher.
		if (imenu.GetMenuState() < 2) return;

		if (num == currentTabNum ) return;
		
		currentTabNum = num;
		
		StateChange();
	}

	#endregion
}
