using System;
using UnityEngine;

/// <summary>
/// The build confirmation for one ship type ("MenuShipBuildDialogue"). Yes takes the build cost
/// with ConsumeCost and answers 0; the caller then asks for a blueprint, and a cancel there gives
/// the cost back with AddCost. No, or a failed payment, answers 1 and charges nothing.
/// </summary>
public class UIShipBuildDialogue : MonoBehaviour, IMenu
{
    public bool isInstanceDlg = true;

    public TextMesh shipNameText;
    public TextMesh buildTimeText;
    public DCCostArrayUI buildCostUI;

    StarShipConst _shipConst;
    Action<int> _callback;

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

    public void Init(StarShipConst shipConst, Action<int> callback)
    {
        _shipConst = shipConst;
        _callback = callback;

        if (shipNameText != null)
            shipNameText.text = Localization.Get(shipConst.shipDefaultName).ToUpper();
        if (buildTimeText != null)
            buildTimeText.text = DCUtility.GetTimeStringStr(shipConst.buildDuration);
        buildCostUI.Cost = shipConst.buildCost;
    }

    /// <summary>
    /// 0 is yes. The cost is taken here, before the callback runs, so the callback may assume it
    /// was paid. Only one build per ship type can run, so a type already building is refused
    /// without charging.
    /// </summary>
    public void ButtonActSelect(int selectNum)
    {
        // Cleared first, so the back key's second call after the dialog answered does nothing.
        Action<int> callback = _callback;
        _callback = null;

        if (callback != null)
        {
            if (selectNum == 0)
            {
                if (StarShipData.buildingDict.ContainsKey(_shipConst.id))
                {
                    callback(1);
                }
                else if (DataClass.Instance.userData.ConsumeCost(_shipConst.buildCost))
                {
                    callback(0);
                }
                else
                {
                    // Not enough funds: the shortage dialog opens and the caller gets 1, as if no
                    // had been pressed.
                    NotEnoughCredit.PopNotEnoughDlg(_shipConst.buildCost);
                    callback(1);
                }
            }
            else
            {
                callback(selectNum);
            }
        }
        MenuProvider.Instance.DestroyMenu(transform);
    }
}
