using System;
using UnityEngine;

/// <summary>
/// Blueprint choice before a ship build or upgrade starts ("MenuBluePrintSelect"). Blueprint
/// numbers are 0 none, 1 B, 2 A and 3 S. Confirming spends one of the chosen blueprint and answers
/// (0, blueprint); cancelling answers (1, 0) and spends nothing.
/// </summary>
public class UIBluePrintSelect : MonoBehaviour, IMenu
{
    public bool isInstanceDlg = true;

    public TextMesh titleText;
    /// <summary>
    /// Owned counts of the B, A and S blueprints, in that order.
    /// </summary>
    public TextMesh[] bluePrintCountText;
    /// <summary>
    /// Tab per blueprint number: 0 none, 1 B, 2 A, 3 S.
    /// </summary>
    public DCTab selectTab;

    int _selectBluePrint = 0;
    Action<int, int> _callback;

    int _menuStateNum = 0;

    public int GetMenuState()
    {
        return _menuStateNum;
    }

    public void Open()
    {
        _menuStateNum = 2;
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        _menuStateNum = 0;
        if (isInstanceDlg)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SwitchState(string stateName)
    {
    }

    public void Init(string title, Action<int, int> callback)
    {
        _callback = callback;
        _selectBluePrint = 0;

        if (titleText != null)
            titleText.text = title;

        UpdateUI();
    }

    DCInt GetBluePrintData(int bluePrint)
    {
        UserData ud = DataClass.Instance.userData;
        switch (bluePrint)
        {
            case 1:
                return ud.bluePrintB;
            case 2:
                return ud.bluePrintA;
            case 3:
                return ud.bluePrintS;
        }
        return null;
    }

    void UpdateUI()
    {
        if (bluePrintCountText != null)
        {
            for (int i = 0; i < bluePrintCountText.Length && i < 3; i++)
            {
                bluePrintCountText[i].text = GetBluePrintData(i + 1).Val.ToString();
            }
        }

        if (selectTab != null)
            selectTab.TabSelect(_selectBluePrint);
    }

    /// <summary>
    /// Picks a blueprint by number; one the player has none of cannot be picked, and 0 goes back
    /// to no blueprint.
    /// </summary>
    public void ButtonAct_SelectBluePrint(int bluePrint)
    {
        if (bluePrint < 0 || bluePrint > 3)
            return;

        if (bluePrint > 0 && GetBluePrintData(bluePrint).Val <= 0)
            return;

        _selectBluePrint = bluePrint;
        UpdateUI();
    }

    /// <summary>
    /// 0 confirms with the picked blueprint, any other number cancels. The back key arrives here
    /// as 1.
    /// </summary>
    public void ButtonActSelect(int selectNum)
    {
        // Cleared first, so a second call (the back key after an answer) does nothing.
        Action<int, int> callback = _callback;
        _callback = null;

        if (callback != null)
        {
            if (selectNum == 0)
            {
                int bluePrint = _selectBluePrint;
                if (bluePrint > 0)
                {
                    DCInt count = GetBluePrintData(bluePrint);
                    // Checked again: the count may have changed since the pick.
                    if (count.Val > 0)
                        count.Val = count.Val - 1;
                    else
                        bluePrint = 0;
                }
                callback(0, bluePrint);
            }
            else
            {
                callback(selectNum, 0);
            }
        }
        MenuProvider.Instance.DestroyMenu(transform);
    }
}
