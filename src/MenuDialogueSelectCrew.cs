/*
 * Lets the player pick exactly rewardNum crew types from a fixed row of slots. selectIndex holds
 * one entry per pick: either a slot index or -1 for an empty pick. ButtonAct_SelectCrew toggles a
 * slot in or out, and UpdateSelectUI redraws the markers and the picked/needed count in the title.
 * ButtonAct_Confirm shows a toast and refuses until every pick is filled; after that it passes
 * selectIndex to the callback and destroys the menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuDialogueSelectCrew : MonoBehaviour
{
    [Header("--타이틀을 지정합니다.--")]
    public Text titleText;

    [Header("--승무원의 슬롯을 지정합니다.--")]
    public SpriteRenderer[] crewSpr;
    public SpriteRenderer[] skillSpr;
    public SpriteRenderer[] selectSpr;
    public GameObject[] selectMarker;
    public SpriteRenderer[] gradeSpr;
    public Text[] gradeText;

    [Header("--등급 색을 지정합니다.--")]
    public Color[] gradeColor;

    [Header("--선택 색을 지정합니다.--")]
    public Color[] stateColor;

    /// <summary>
    /// There is one entry per crew member the reward grants, and -1 marks an unused pick. This same
    /// array object is handed to the callback.
    /// </summary>
    private int[] selectIndex;
    private Action<int[]>  _callback;
    private RewardData _rewardData;

    //-----------------------------
    public void UpdateSelectUI()
    {
        // With rewardNum 3 and one pick made, the title shows the localized text followed by a
        // yellow "(1/3)".
        titleText.text = string.Format("{0} <color=yellow>({1}/{2})</color>",Localization.Get("selectCrew"), GetSelectNum(), _rewardData.rewardNum);

        for(int i=0; i<selectSpr.Length;++i)
        {
            bool isEqual = false;
            // Slot i counts as selected if any pick holds i. stateColor index 1 is the selected
            // color and index 0 the unselected one.
            for(int j=0; j<selectIndex.Length;++j)
            {
                if(selectIndex[j]==i)
                {
                    isEqual = true;
                }
            }

            selectSpr[i].color = stateColor[isEqual?1:0];
            selectMarker[i].SetActive(isEqual);
        }
    }

    /// <summary>
    /// Slot i shows entry i of the CrewConst list, so crewSpr must not be longer than that list.
    /// Every slot gets the same grade color and letter: grades 0 to 4 map to D, C, B, A and S, and
    /// the grade must also be a valid index into gradeColor.
    /// </summary>
    public void UpdateUI(int grade)
    {
        for(int i=0; i<crewSpr.Length;++i)
        {
            //승무원 종류에 맞는 스프라이트로 갱신.
            crewSpr[i].sprite = ConstData<CrewConst>.list[i].crewIconRsc.Load<Sprite>();
            skillSpr[i].sprite = ConstData<CrewSkillConst>.dict[ConstData<CrewConst>.list[i].mainSkill.ToString()].skillIcon;
            
            gradeSpr[i].color = gradeColor[grade];
            switch (grade)
            {
                case 0:
                    gradeText[i].text = "D";
                    break;
                case 1:
                    gradeText[i].text = "C";
                    break;
                case 2:
                    gradeText[i].text = "B";
                    break;
                case 3:
                    gradeText[i].text = "A";
                    break;
                case 4:
                    gradeText[i].text = "S";
                    break;
            }
        }
    }

    public void Init(RewardData rewardData, Action<int[]> callback)
    {
        _callback = callback;
        _rewardData = rewardData;
        UpdateUI(rewardData.grade);
        // The array is sized to rewardNum and filled with -1 before the first redraw, because 0 is
        // a valid slot index.
        selectIndex = new int[rewardData.rewardNum];
        for(int i=0 ; i<selectIndex.Length;++i)
        {
            selectIndex[i] = -1;
        }
        UpdateSelectUI();
    }

    private int GetSelectNum()
    {
        int count = 0;
        for (int i=0; i<selectIndex.Length; ++i)
        {
            count += (selectIndex[i] >= 0) ? 1 : 0;
        }
        return count;
    }

    public void ButtonAct_SelectCrew(int num)
    {
        int searchSlot = -1;
        for(int i=0; i<selectIndex.Length;++i)
        {
            if(selectIndex[i] == num)
            {
                searchSlot = i;
            }
        }

        // Pressing a slot that is already picked clears that pick and ends the handler there.
        if(searchSlot>=0)
        {
            selectIndex[searchSlot] = -1;
            UpdateSelectUI();
            return;
        }

        //만약 버튼의 갯수의 초과하였을때 1번째 버튼만 선택되게 한다.
        if (GetSelectNum() >= _rewardData.rewardNum)
        {
            // When every pick is filled, the new slot replaces the first pick: picks [3,5] become
            // [7,5] after pressing 7.
            selectIndex[0] = num;
        }
        else
        {
            // Otherwise the first empty pick is filled, so [3,-1] becomes [3,7] after pressing 7.
            for (int i = 0; i < selectIndex.Length; ++i)
            {
                if (selectIndex[i] < 0)
                {
                    selectIndex[i] = num;
                    break;
                }
            }
        }

        UpdateSelectUI();
    }

    public void ButtonAct_Confirm()
    {
        // Confirm goes through only when the filled count reaches rewardNum.
        if (GetSelectNum() < _rewardData.rewardNum)
        {
           ToasterMessage.Instance.SetSimpleMessage(Localization.Get("selectNotComplete").ToUpper(), string.Empty);
           return;
        }

        if (_callback != null)
        {
            _callback(selectIndex);
        }

        MenuProvider.Instance.DestroyMenu(transform);
    }
}
