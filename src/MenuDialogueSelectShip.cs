/*
 * Lets the player pick rewardNum ships from preset slots, each identified by a ship ID string.
 * selectId stores one ID per pick, with an empty string marking a free pick. Slot buttons in
 * MenueDlgSelectShipSlot call ButtonAct_SelectShip to toggle a ship, which refreshes every slot's
 * marker and the title count. ButtonAct_Confirm needs all picks filled before it passes selectId
 * to the callback and destroys the menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuDialogueSelectShip : MonoBehaviour
{
    [Header("--다이얼로그 이름--")]
    public Text titleText;

    [Header("--우주선 슬롯을 지정합니다.--")]
    public MenueDlgSelectShipSlot[] shipSlot;

    [Header("--왼쪽 포인트를 지정합니다.--")]
    public Transform leftPoint;
    /// <summary>
    /// This scales the sideways perspective shift that each slot applies to its ship model in
    /// MenueDlgSelectShipSlot.Update.
    /// </summary>
    public float persFector;

    private string[] selectId;
    private Action<string[]> _callback;
    private RewardData _rewardData;

    public void Init(RewardData rewardData, Action<string[]> callback)
    {
        _rewardData = rewardData;
        // The array is sized to rewardNum, and each entry starts as an empty string, which
        // GetSelectNum treats as a free pick.
        selectId = new string[rewardData.rewardNum];
        for(int i=0; i<selectId.Length;++i)
        {
            selectId[i] = string.Empty;
        }
        _callback = callback;

        UpdateSelectID();
    }

    private int GetSelectNum()
    {
        int count = 0;
        for (int i = 0; i < selectId.Length; ++i)
        {
             count += string.IsNullOrEmpty(selectId[i])? 0 : 1;
        }
        return count;
    }

    private void UpdateSelectID()
    {
        // num counts matches between slots and picks, so the title counts only picked IDs that
        // appear on a slot.
        int num = 0;
        for(int i=0; i< shipSlot.Length; ++i)
        {
           bool isSelected = false;
            for(int j=0; j<selectId.Length;++j)
            {
                if (shipSlot[i].shipId == selectId[j])
                {
                    isSelected = true;
                    ++num;
                }
            }
            shipSlot[i].UpdateSelectMark(isSelected);
        }
        titleText.text = string.Format("{0} <color=yellow>({1}/{2})</color>", Localization.Get("selectShip"), num, _rewardData.rewardNum);
    }

    public void ButtonAct_SelectShip(string shipId)
    {
        int searchIndex = -1;
        for(int i=0; i< selectId.Length; ++i)
        {
            if(selectId[i] == shipId)
            {
                searchIndex = i;
            }
        }

        // Pressing a ship that is already picked frees that pick and stops there.
        if(searchIndex >=0)
        {
            selectId[searchIndex] = string.Empty;
            UpdateSelectID();
            return;
        }

        //만약 버튼의 갯수의 초과하였을때 1번째 버튼만 선택되게 한다.
        if (GetSelectNum()>= _rewardData.rewardNum)
        {
            // When all picks are full, the new ship replaces the first pick; otherwise it takes
            // the first empty pick.
            selectId[0] = shipId;
        }
        else
        {
            for (int i = 0; i < selectId.Length; ++i)
            {
                if (string.IsNullOrEmpty(selectId[i]))
                {
                    selectId[i] = shipId;
                    break;
                }
            }
        }

        UpdateSelectID();
    }

    public void ButtonAct_Confirm()
    {
        if (GetSelectNum() < _rewardData.rewardNum)
        {
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get("selectNotComplete").ToUpper(), string.Empty);
            return;
        }

        if (_callback != null)
        {
            _callback(selectId);
        }

        MenuProvider.Instance.DestroyMenu(transform);
    }

}
