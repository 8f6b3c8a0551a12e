/*
 * Runs the crew market. It lists offered crew in slots, shows details and hire cost for the picked
 * one, hires it into the player's crew, and refills the market from standby batches. _stateNum
 * picks the page: 0 is the market and 1 the append menu, and UpdateUI draws only page 0. Open
 * hooks crewMarketState changes that drive the refill gauge, and Close unhooks them. Each append
 * moves the waiting standby crew into the market, caps it at nine and rolls three new standby
 * crew.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICrewHiring : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one kept.
    /// </summary>
    public static UICrewHiring Instance;

    public static int _stateNum = 0;
    /// <summary>
    /// Static, so the pick survives between openings; UpdateUI drops it once it is no longer in the
    /// market list.
    /// </summary>
    public static CrewData _selectedCrew;

    public DCTab stateTab;

    public UICrewMarketAppend crewAppend;

    public CrewSimpleEntity[] slots;
    public UITimeGauge crewMarketTimeGauge;
    public DCCostUI hireSGradeCost;

    public Transform selectedMarkObj;
    public DCTab descTab;

    public Text selectedCrewNameText;
    public SpriteRenderer selectedCrewIconSpr;
    public DCCostUI selectedCrewHireCostUI;
    public CrewSkillSimpleEntity[] skillSlot;

    /// <summary>
    /// Cached by the first UpdateUI, which Open calls; the hire and append actions read it
    /// afterwards.
    /// </summary>
    private UserData ud;


    private void Awake()
    {
        Instance = this;
    }
    public void Open()
    {
        _stateNum = 0;
        UserData userData = DataClass.Instance.userData;
        DataClass.Instance.userData.crewMarketState.OnValChange += UpdateCrewMarketState;
        UpdateUI();
    }
    public void Close()
    {
        DataClass.Instance.userData.crewMarketState.OnValChange -= UpdateCrewMarketState;

    }





    private void UpdateUI()
    {
        if (ud == null)
        {
            ud = DataClass.Instance.userData;
        }
        if (_stateNum == 0)
        {
            stateTab.TabSelect(0);

            hireSGradeCost.Cost = AppData.Instance.crewHireSGradeCost;

            int selectedIndex = -1;
            // Slots past the end of the market list get null. The same pass finds, by reference,
            // which slot holds the selected crew.
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].Init(i < ud.crewMarketList.Count ? ud.crewMarketList[i] : null);
                if (i < ud.crewMarketList.Count && ud.crewMarketList[i] == _selectedCrew)
                {
                    selectedIndex = i;
                }
            }
            if (selectedIndex >= 0)
            {
                selectedMarkObj.gameObject.SetActive(true);
                selectedMarkObj.position = slots[selectedIndex].transform.position;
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
                _selectedCrew = null;
                descTab.TabSelect(1);
            }
        }
    }
    /// <summary>
    /// Handler for crewMarketState. At 0, the gauge follows the "newCrewIncoming" timer when one
    /// exists; at 1 it is set with Init(0, 1, null). Other values do nothing.
    /// </summary>
    private void UpdateCrewMarketState(int num)
    {
        switch (num)
        {
            case 0:
                {
                    BuildRecordData record = TimerBuildRecord.GetTimerRecord("newCrewIncoming");
                    if (record != null)
                    {
                        crewMarketTimeGauge.InitWithBuildRecord(TimerBuildRecord.GetTimerRecord("newCrewIncoming"));
                    }
                }
                break;
            case 1:
                crewMarketTimeGauge.Init(0, 1, null);
                break;
        }
    }
    private void UpdateDescPage()
    {
        CrewConst crewConst = ConstData<CrewConst>.dict[_selectedCrew.crewId];
        selectedCrewIconSpr.sprite = crewConst.crewIconRsc.Load<Sprite>("parts");
        selectedCrewNameText.text = string.IsNullOrEmpty(_selectedCrew.crewUname) ? Localization.Get(crewConst.crewDefaultName).ToUpper() : _selectedCrew.crewUname;

        for (int i = 0; i < skillSlot.Length; i++)
        {
            // Expects the crew to have at least skillSlot.Length skills.
            skillSlot[i].Init(_selectedCrew.skills[i], i == 0 ? true : false);
		}

        selectedCrewHireCostUI.Cost = _selectedCrew.GetHireCost();
    }



    public void SelectCrew(CrewData crewData)
    {
        _selectedCrew = crewData;
        UpdateUI();
    }


    public void ButtonAct_CloseDetail()
    {
        _stateNum = 0;
        UpdateUI();
    }


    public void ButtonAct_HireCrew()
    {
        // Cost is spent only when ConsumeCost succeeds; otherwise the shortfall dialog is shown
        // with the same cost.
        if (ud.ConsumeCost(_selectedCrew.GetHireCost()))
        {
            ud.crewList.Add(_selectedCrew);
            ud.crewMarketList.Remove(_selectedCrew);

            // Dictionary.Add throws if this UId is already a key.
            CrewData.dict.Add(_selectedCrew.crewUId, _selectedCrew);
            _selectedCrew = null;

            _stateNum = 0;
            UpdateUI();
            DCUtility.soundPopAtOrigin("yesSir", false);
            UICrewTab._isChange = true;
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDlg(_selectedCrew.GetHireCost());
        }
    }
    /// <summary>
    /// Back from the append page returns to the market; from the market, it passes "BACK" to the
    /// current FSM.
    /// </summary>
    private void BackEvent()
    {
        if (_stateNum > 0)
        {
            _stateNum = 0;
            UpdateUI();
        }
        else
        {
            GameControl.Instance.currentFsm.SendEvent("BACK");
        }
    }
    public void ButtonAct_Skip()
    {
        MenuDialogueTimeSkip skipMenu = MenuProvider.Instance.InstanceMenu("MenuDialogueTimeSkip", "UIAnchor").GetComponent<MenuDialogueTimeSkip>();
        skipMenu.Init(TimerBuildRecord.GetTimerRecord("newCrewIncoming"), null);
    }
    /// <summary>
    /// Switches to page 1 and opens the shared append menu; ButtonAct_AppendS does the same but
    /// passes false to Init.
    /// </summary>
    public void ButtonAct_Append()
    {
        _stateNum = 1;

        crewAppend.Init(true);
        stateTab.TabSelect(_stateNum);
        crewAppend.GetComponent<IMenu>().Open();
    }
    public void ButtonAct_AppendS()
    {
        _stateNum = 1;

        crewAppend.Init(false);
        stateTab.TabSelect(_stateNum);
        crewAppend.GetComponent<IMenu>().Open();
    }
    public void Action_Append()
    {
        _stateNum = 0;

        for (int i = 0; i < ud.crewMarketNormalStandby.Count; i++)
        {
            ud.crewMarketList.Add(ud.crewMarketNormalStandby[i]);
        }
        // Trims from the front so the market keeps at most nine entries. For example, 8 listed
        // plus 3 added is 11, so the first 2 are removed.
        int removeCount = ud.crewMarketList.Count - 9;
        for (int i = 0; i < removeCount; i++)
        {
            ud.crewMarketList.RemoveAt(0);
        }

        // Restarts the market timer with 43200 and sets state 0, the value UpdateCrewMarketState
        // handles by following that timer.
        TimerBuildRecord.AddTimer("newCrewIncoming", 43200, "NewCrewIncoming", null);
        ud.crewMarketState.Val = 0;
        ud.crewMarketNormalStandby.Clear();
        // Rolls the next standby batch right away, each pick a random CrewConst; Random.Range with
        // ints excludes the upper bound.
        for (int i = 0; i < 3; i++)
        {
            int seed = UnityEngine.Random.Range(0, ConstData<CrewConst>.list.Count);
            ud.crewMarketNormalStandby.Add(ConstData<CrewConst>.list[seed].CreateCrewData(-1));
        }
        PopNewCrewEffect();
        DCUtility.soundPopAtOrigin("build", false);
        UpdateUI();

        DataClass.Instance.userData.AddMissionCount("targetmid-006", 1);
        DataClass.Instance.SaveUserData();

        UICrewTab._isChange = false;
    }
    public void Action_AppendS()
    {
        _stateNum = 0;

        for (int i = 0; i < ud.crewMarketSgradeStandby.Count; i++)
        {
            ud.crewMarketList.Add(ud.crewMarketSgradeStandby[i]);
        }
        int removeCount = ud.crewMarketList.Count - 9;
        for (int i = 0; i < removeCount; i++)
        {
            ud.crewMarketList.RemoveAt(0);
        }

        ud.crewMarketSgradeStandby.Clear();
        for (int i = 0; i < 3; i++)
        {
            int seed = UnityEngine.Random.Range(0, ConstData<CrewConst>.list.Count);
            // The S-grade batch passes 4 to CreateCrewData, where the normal batch passes -1.
            ud.crewMarketSgradeStandby.Add(ConstData<CrewConst>.list[seed].CreateCrewData(4));
        }
        PopNewCrewEffect();
        DCUtility.soundPopAtOrigin("build", false);

        UpdateUI();
        DataClass.Instance.SaveUserData();

        UICrewTab._isChange = false;
    }

    private void PopNewCrewEffect()
    {
        // The newest crew sit at the end of the list; for example, with 9 listed, effects spawn on
        // slots 6 to 8. Slots must have at least as many entries as the list.
        int newCrewIndex = DataClass.Instance.userData.crewMarketList.Count - 3;
        GameObject prefab = DCResourceProvider.Load<GameObject>("eff-slotDrop3");

        for (int i = newCrewIndex; i < newCrewIndex + 3; i++)
        {
            Instantiate(prefab, slots[i].transform.position, Quaternion.identity);
            
        }
    }
}
