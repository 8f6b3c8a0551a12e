/*
 * Hosts the training slots and switches between the slot list (_state 0) and one crew's detail
 * (_state 1), filled through UICrewDetailTraining. Slots call back here to start training, unlock
 * a slot, or open detail. Starting training passes the slot number to UICrewTrainingList and sends
 * "CREW_ASSIGN" to the FSM. Each enable returns to the list.
 */
using UnityEngine;

public class UICrewTraining : MonoBehaviour
{
    public DCTab stateTab;

    public UICrewDetailTraining crewDetailTraining;

    public UICrewTrainingSlot[] slots;

    private CrewData _selectedCrewData;





    /// <summary>
    /// Static; state 1 needs _selectedCrewData set, which SelectSlot_CrewDetail does before
    /// switching.
    /// </summary>
    public static int _state = 0;


    private void OnEnable()
    {
        _state = 0;
        UpdateUI();
    }

    public void UpdateUI()
    {
        if (_state == 0)
        {
            stateTab.TabSelect(0);
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].Refresh();
            }
        }
        else
        {
            stateTab.TabSelect(1);
            crewDetailTraining.Init(_selectedCrewData.crewUId);
        }
    }

    public void SelectSlot_TrainingStart(UICrewTrainingSlot slot)
    {
        UICrewTrainingList.Init(slot.slotNum);
        GameControl.Instance.currentFsm.SendEvent("CREW_ASSIGN");
    }

    public void SelectSlot_UnlockSlot(UICrewTrainingSlot slot)
    {
        UserData userData = DataClass.Instance.userData;
        // The price is indexed by how many slots are already unlocked, so each unlock charges the
        // next entry of trainingSlotUnlockCost.
        DCCost cost = AppData.Instance.trainingSlotUnlockCost[userData.GetUnlockedTrainingSlot()];
        if (userData.ConsumeCost(cost))
        {
            DCUtility.soundPopAtOrigin("get", false);
            // "standby" marks the slot as open and empty, which is how UICrewTrainingSlot reads
            // it.
            userData.trainingSlot[slot.slotNum] = "standby";
            UpdateUI();

            UICrewTab._isChange = true;
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDlg(cost);
        }
    }

    public void SelectSlot_CrewDetail(UICrewTrainingSlot slot)
    {
        if (!CrewData.dict.ContainsKey(slot._trainingID))
        {
            return;
        }
        _selectedCrewData = CrewData.dict[slot._trainingID];
        _state = 1;
        UpdateUI();
    }







    public void ButtonAct_SkipTraining()
    {
        MenuDialogueTimeSkip skipMenu = MenuProvider.Instance.InstanceMenu("MenuDialogueTimeSkip", "UIAnchor").GetComponent<MenuDialogueTimeSkip>();
        skipMenu.Init(TimerBuildRecord.GetTimerRecord("training-" + _selectedCrewData.crewUId), Callback_SkipTraining);
    }

    /// <summary>
    /// 0 is the first dialog choice; returning to the list redraws every slot.
    /// </summary>
    private void Callback_SkipTraining(int selectNum)
    {
        if (selectNum == 0)
        {
            _state = 0;
            UpdateUI();
        }
    }
    public void ButtonAct_CompleteTraining()
    {
        if (_selectedCrewData != null)
        {
            // The list is redrawn even when nothing is selected.
            DataClass.Instance.CrewTrainingConfirm(_selectedCrewData.crewUId);
        }
        _state = 0;
        UpdateUI();

        UICrewTab._isChange = false;
    }
    public void ButtonAct_CloseDetail()
    {
        _state = 0;
        UpdateUI();
    }


    public void ButtonAct_EditName()
    {
        CrewData crewData = _selectedCrewData;
        DCTouchKeyboard.Open(Action_Rename, crewData.crewUname);
        MenuProvider.Instance.InstanceMenu("pauseCover", "UIAnchor");
    }

    private void Action_Rename(bool isComplete, string nameStr)
    {
        if (isComplete)
        {
            CrewData crewData = _selectedCrewData;
            crewData.crewUname = nameStr;
            MenuProvider.Instance.DestroyMenu("pauseCover");
            UpdateUI();
            DataClass.Instance.SaveUserData();
        }
    }
}
