/*
 * Pages through all owned crew, slots.Length per page, with a detail pane for the selected one.
 * Its buttons depend on the crew's state: training, training complete, on board, or standby. From
 * the pane the player can dismiss a crew, drop it off its mine or ship, confirm finished training,
 * or rename it. The UId list is re-read from DataClass after each such change, and both training
 * events trigger that refresh while enabled. The selection sits in the static _selectedCrew and is
 * cleared whenever it is not on the current page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICrewStandby : MonoBehaviour
{
    public static CrewData _selectedCrew;

    public CrewSimpleEntity[] slots;

    public TextMesh pageText;
    public Button nextBtnObj;
    public Button prevBtnObj;

    public Transform selectedMarkObj;
    public DCTab descTab;
    public DCTab btnTab;
    public DCTab contenstTab;

    public Text selectedCrewNameText;
    public GameObject trainingMarkObj;
    public TextMesh selectedCrewTrainingCountText;
    public SpriteRenderer selectedCrewIconSpr;
    public CrewSkillSimpleEntity[] skillSlot;
    public SpriteRenderer onBoardShipSprite;

    private List<string> _crewList;
    private int _currentPageNum;
    private int _maxPageNum;



    private void OnEnable()
    {
        _selectedCrew = null;
        _crewList = DataClass.Instance.GetAllCrewUIdDList();
        _currentPageNum = 0;
        // Zero-based last page index. C# integer division truncates toward zero, so 13 crew over 6
        // slots gives 12/6 = 2 (three pages), and an empty list gives -1/6 = 0, still one page.
        _maxPageNum = (_crewList.Count - 1) / slots.Length;
        UpdateUI();
        DataClass.Instance.OnCrewTrainingComplete.OnAction += OnCrewTrainingComplete;
        DataClass.Instance.OnCrewTrainingConfirm.OnAction += OnCrewTrainingComplete;
    }

    private void OnDisable()
    {
        DataClass.Instance.OnCrewTrainingComplete.OnAction -= OnCrewTrainingComplete;
        DataClass.Instance.OnCrewTrainingConfirm.OnAction -= OnCrewTrainingComplete;
    }

    /// <summary>
    /// Runs for a change to any crew and rebuilds the whole list; the current page number is kept
    /// as it is.
    /// </summary>
    private void OnCrewTrainingComplete(string crewId)
    {
        _crewList = DataClass.Instance.GetAllCrewUIdDList();
        _maxPageNum = (_crewList.Count - 1) / slots.Length;
        UpdateUI();
    }

    /// <summary>
    /// With updateSlot false, the slots are not re-initialised (used when only the selection
    /// moved), but the current page is still searched for the selection.
    /// </summary>
    private void UpdateUI(bool updateSlot = true)
    {
        int startIndex = _currentPageNum * slots.Length;

        int selectedIndex = -1;
        if (_crewList.Count > 0)
        {
            contenstTab.TabSelect(0);
            CrewData cur;
            for (int i = 0; i < slots.Length; i++)
            {
                if (updateSlot)
                {
                    if (startIndex + i >= _crewList.Count)
                    {
                        slots[i].Init(null);
                    }
                    else
                    {
                        cur = CrewData.dict[_crewList[startIndex + i]];
                        slots[i].Init(cur);
                    }
                }
                // The match is by UId, so a CrewData re-read from the dictionary still counts as
                // selected.
                if (_selectedCrew != null && startIndex + i < _crewList.Count && _crewList[startIndex + i] == _selectedCrew.crewUId)
                {
                    selectedIndex = i;
                }
            }
        }
        else
        {
            contenstTab.TabSelect(1);
        }
        pageText.text = string.Format("{0}/{1}", _currentPageNum + 1, _maxPageNum + 1);
        prevBtnObj.interactable = _currentPageNum > 0;
        nextBtnObj.interactable = _currentPageNum < _maxPageNum;

        if (selectedIndex >= 0)
        {
            selectedMarkObj.gameObject.SetActive(true);
            selectedMarkObj.position = slots[selectedIndex].transform.position;
            // After placing the mark on the slot, nudges it by (-2, 8) in local space.
            selectedMarkObj.localPosition = selectedMarkObj.localPosition + new Vector3(-2, 8, 0);
        }
        else
        {
            selectedMarkObj.gameObject.SetActive(false);
        }
        if (selectedIndex >= 0)
        {
            descTab.TabSelect(0);
            UpdateDescPage();
        }
        else
        {
            // A selection on another page is dropped here, so turning the page clears it.
            _selectedCrew = null;
            descTab.TabSelect(1);
        }
    }

    private void UpdateDescPage()
    {
        UserData ud = DataClass.Instance.userData;
        CrewConst crewConst = ConstData<CrewConst>.dict[_selectedCrew.crewId];
        selectedCrewIconSpr.sprite = crewConst.crewIconRsc.Load<Sprite>("parts");
        selectedCrewNameText.text = string.IsNullOrEmpty(_selectedCrew.crewUname) ? Localization.Get(crewConst.crewDefaultName).ToUpper() : _selectedCrew.crewUname;

        for (int i = 0; i < skillSlot.Length; i++)
        {
            skillSlot[i].Init(_selectedCrew.skills[i], i == 0 ? true : false);
        }
        if (_selectedCrew.state == CrewState.Training)
        {
            trainingMarkObj.SetActive(true);
            selectedCrewTrainingCountText.gameObject.SetActive(false);
            btnTab.TabSelect(-1);
        }
        else
        {
            trainingMarkObj.SetActive(false);
            selectedCrewTrainingCountText.gameObject.SetActive(true);
            if (_selectedCrew.state == CrewState.TrainingComplete)
            {
                btnTab.TabSelect(1);
                selectedCrewTrainingCountText.text = Localization.Get("trainingComplete").ToUpper();
            }
            else if (_selectedCrew.state == CrewState.OnBoard)
            {
                btnTab.TabSelect(2);
                // onBoardUId is compared with the two mines' crewOnBoardID first; any other value
                // is treated as a StarShipData key.
                if (_selectedCrew.onBoardUId == ud.mineralMineData._mineConst.crewOnBoardID)
                {
                    ud.mineralMineData._mineConst.mineShowcaseSpr.LoadAsync(ShipSprLoadEnd, null);
                }
                else if (_selectedCrew.onBoardUId == ud.gasMineData._mineConst.crewOnBoardID)
                {
                    ud.gasMineData._mineConst.mineShowcaseSpr.LoadAsync(ShipSprLoadEnd, null);
                }
                else
                {
                    ConstData<StarShipConst>.dict[StarShipData.dict[_selectedCrew.onBoardUId].shipId].shipShowcaseSpr.LoadAsync(ShipSprLoadEnd, null);
                }
            }
            else
            {
                btnTab.TabSelect(0);
                // Standby crew show their training count out of 3.
                selectedCrewTrainingCountText.text = string.Format("{0} : {1}/{2}", Localization.Get("trainingCount").ToUpper(), _selectedCrew.trainingCount, 3);
            }
        }
    }

    /// <summary>
    /// Callback for the async showcase load; any exception from the assignment is swallowed, and an
    /// object that is not a Sprite becomes null.
    /// </summary>
    private void ShipSprLoadEnd(string path, Object spr)
    {
        try
        {
            onBoardShipSprite.sprite = spr as Sprite;
        }
        catch { }
    }

    public void SelectCrew(CrewData crewData)
    {
        _selectedCrew = crewData;
        UpdateUI(false);
    }





    public void ButtonAct_Dismiss()
    {
        MenuDialogue dialogue = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();
        dialogue.Init(Localization.Get("crewDismiss").ToUpper(), Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(), Action_Dissmiss);
    }

    private void Action_Dissmiss(int selectNum)
    {
        // 0 is the first button, the one labelled "yes".
        if (selectNum == 0)
        {
            UserData ud = DataClass.Instance.userData;
            ud.crewList.Remove(_selectedCrew);
            CrewData.dict.Remove(_selectedCrew.crewUId);
            _selectedCrew = null;
            _crewList = DataClass.Instance.GetAllCrewUIdDList();
            _maxPageNum = (_crewList.Count - 1) / slots.Length;
            // Clamps the page after the list shrinks. For example, with 7 crew over 6 slots on
            // page 1, dismissing one leaves 6, so max becomes 0 and the page becomes 0.
            _currentPageNum = Mathf.Min(_currentPageNum, _maxPageNum);

            UpdateUI();
            DCUtility.soundPopAtOrigin("failed", false);
            UICrewTab._isChange = true;
        }
    }

    public void ButtonAct_DropOff()
    {
        MenuDialogue dialogue = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();
        dialogue.Init(Localization.Get("crewDropOff").ToUpper(), Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(), Action_DropOff);
    }

    public void Action_DropOff(int selectNum)
    {
        UserData ud = DataClass.Instance.userData;
        if (selectNum == 0)
        {
            // Same owner lookup as UpdateDescPage. The seat is blanked with string.Empty rather
            // than removed, so other seats keep their indices; the UId must be in that list, since
            // IndexOf gives -1 otherwise.
            if (_selectedCrew.onBoardUId == ud.mineralMineData._mineConst.crewOnBoardID)
            {
                ud.mineralMineData.crewUIDList[ud.mineralMineData.crewUIDList.IndexOf(_selectedCrew.crewUId)] = string.Empty;
            }
            else if (_selectedCrew.onBoardUId == ud.gasMineData._mineConst.crewOnBoardID)
            {
                ud.gasMineData.crewUIDList[ud.gasMineData.crewUIDList.IndexOf(_selectedCrew.crewUId)] = string.Empty;
            }
            else
            {
                StarShipData.dict[_selectedCrew.onBoardUId].crewList[StarShipData.dict[_selectedCrew.onBoardUId].crewList.IndexOf(_selectedCrew.crewUId)] = string.Empty;
            }
            // The crew stays selected, so the following UpdateUI redraws it with standby buttons.
            _selectedCrew.state = CrewState.Standby;
            _selectedCrew.onBoardUId = string.Empty;

            UpdateUI();
            UICrewTab._isChange = true;
        }
    }


    public void ButtonAct_CloseDetail()
    {
        _selectedCrew = null;
        _crewList = DataClass.Instance.GetAllCrewUIdDList();
        _maxPageNum = (_crewList.Count - 1) / slots.Length;
        UpdateUI();
    }

    /// <summary>
    /// Only delegates; this panel refreshes through its subscribed training events, not here.
    /// </summary>
    public void ButtonAct_TrainingConfirm()
    {
        if (_selectedCrew == null)
        {
            return;
        }
        DataClass.Instance.CrewTrainingConfirm(_selectedCrew.crewUId);

        UICrewTab._isChange = false;
    }
    public void ButtonAct_PrevPage()
    {
        // The clamp keeps the page within 0 to _maxPageNum, even if this runs when the button
        // should be disabled.
        if (_currentPageNum <= 0)
        {
            _currentPageNum = 0;
        }
        else
        {
            _currentPageNum--;
        }
        UpdateUI();
    }
    public void ButtonAct_NextPage()
    {
        if (_currentPageNum >= _maxPageNum)
        {
            _currentPageNum = _maxPageNum;
        }
        else
        {
            _currentPageNum++;
        }
        UpdateUI();
    }

    public void ButtonAct_EditName()
    {
        DCTouchKeyboard.Open(Action_Rename, _selectedCrew.crewUname);
        MenuProvider.Instance.InstanceMenu("pauseCover", "UIAnchor");
    }

    /// <summary>
    /// An incomplete edit leaves the name and the pause cover as they are; the final UpdateUI also
    /// refreshes the slot that shows the name.
    /// </summary>
    private void Action_Rename(bool isComplete, string nameStr)
    {
        if (isComplete)
        {
            _selectedCrew.crewUname = nameStr;
            MenuProvider.Instance.DestroyMenu("pauseCover");
            UpdateDescPage();
            UICrewTab._isChange = true;

            UpdateUI();
        }
    }
}
