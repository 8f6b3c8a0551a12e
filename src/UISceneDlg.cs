using UnityEngine;

/// <summary>
/// Scenario dialogue of a battle ("MenuSceneDlg"): shows the lines of a DlgConst one at a time in
/// msgBox. After the last line, or on skip, the menu goes away and the FSM gets "CONTINUE".
/// </summary>
public class UISceneDlg : MonoBehaviour
{
	public MsgTextBox msgBox;
	public TextMesh pageText;

	DlgConst _dlgConst;
	int _lineNum;
	bool _isEnd = true;

	public void Init(DlgConst dlgConst)
	{
		_dlgConst = dlgConst;
		_lineNum = 0;
		_isEnd = false;

		// A dialogue without lines ends at once.
		if (_dlgConst == null || _dlgConst.dlgList == null || _dlgConst.dlgList.Count == 0)
		{
			EndDlg();
			return;
		}

		UpdateUI();
	}

	void UpdateUI()
	{
		msgBox.Init(_dlgConst.dlgList[_lineNum]);
		if (pageText != null)
			pageText.text = string.Format("{0}/{1}", _lineNum + 1, _dlgConst.dlgList.Count);
	}

	/// <summary>
	/// Shows the next line; past the last line the dialogue ends.
	/// </summary>
	public void ButtonAct_Next()
	{
		if (_isEnd)
			return;

		_lineNum++;
		if (_lineNum >= _dlgConst.dlgList.Count)
		{
			EndDlg();
			return;
		}

		UpdateUI();
	}

	public void ButtonAct_Skip()
	{
		if (_isEnd)
			return;

		EndDlg();
	}

	/// <summary>
	/// Runs once per Init: removes the menu, then moves the FSM on.
	/// </summary>
	void EndDlg()
	{
		_isEnd = true;
		MenuProvider.Instance.DestroyMenu(transform);
		GameControl.Instance.currentFsm.SendEvent("CONTINUE");
	}

	/// <summary>
	/// The back key skips the rest of the dialogue.
	/// </summary>
	void BackEvent()
	{
		ButtonAct_Skip();
	}
}
