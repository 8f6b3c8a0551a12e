/*
 * Draws one training slot from its entry in userData.trainingSlot. A slot is locked with the next
 * unlock price, open and empty, or holding a crew that is training or finished. Button presses are
 * routed by that entry, either forwarded to UICrewTraining or confirming finished training through
 * DataClass. The entry is re-read on enable, on Refresh, and on training events for the crew the
 * slot currently holds.
 */
using UnityEngine;

public class UICrewTrainingSlot : MonoBehaviour
{
    public UICrewTraining crewTraining;
    public int slotNum;
    public DCTab activeTab;
    public DCTab stateTab;
    public GameObject nameAnchor;
    public TextMesh nameText;
    public DCCostUI unlockCostUI;
    public SpriteRenderer iconRender;

    public UITimeGauge timeGauge;

    /// <summary>
    /// Null or empty means locked, "standby" means open and empty, and anything else is a crew UId
    /// key into CrewData.dict.
    /// </summary>
    public string _trainingID;



    private void OnEnable()
    {
        UserData userData = DataClass.Instance.userData;

        _trainingID = userData.trainingSlot[slotNum];
        UpdateUI();

        DataClass.Instance.OnCrewTrainingComplete.OnAction += OnCrewTrainingComplete;
        DataClass.Instance.OnCrewTrainingConfirm.OnAction += OnCrewTrainingComplete;
    }

    private void OnDisable()
    {
        DataClass.Instance.OnCrewTrainingComplete.OnAction -= OnCrewTrainingComplete;
        DataClass.Instance.OnCrewTrainingConfirm.OnAction -= OnCrewTrainingComplete;
    }

    private void OnCrewTrainingComplete(string crewid)
    {
        UserData userData = DataClass.Instance.userData;
        // Compares with the crew held before the event, then re-reads the entry, since confirming
        // can change what the slot holds.
        if (_trainingID == crewid)
        {
            _trainingID = userData.trainingSlot[slotNum];
            UpdateUI();
        }
    }

    public void Refresh()
    {
        UserData userData = DataClass.Instance.userData;

        _trainingID = userData.trainingSlot[slotNum];
        UpdateUI();
    }

    private void UpdateUI()
    {
        UserData userData = DataClass.Instance.userData;
        if (string.IsNullOrEmpty(_trainingID)) //비활성화
        {
            activeTab.TabSelect(1);
            // Shows the price of the next unlock, the same index that SelectSlot_UnlockSlot
            // charges.
            unlockCostUI.Cost = AppData.Instance.trainingSlotUnlockCost[userData.GetUnlockedTrainingSlot()];
        }
        else //활성화
        {
            activeTab.TabSelect(0);
            if (_trainingID == "standby")
            {
                nameAnchor.SetActive(false);
                stateTab.TabSelect(0);
                iconRender.sprite = SpriteProvider.GetSprite("partsPlus");
            }
            else
            {
                CrewData crew = CrewData.dict[_trainingID];
                CrewConst crewConst = ConstData<CrewConst>.dict[crew.crewId];
                // The generic crew sprite shows until the async portrait load replaces it in
                // OnLoadEnd.
                iconRender.sprite = SpriteProvider.GetSprite("crew");
                crewConst.crewIconRsc.LoadAsync(OnLoadEnd, "parts");
                nameAnchor.SetActive(true);
                nameText.text = crew.GetShortName();
                if (crew.state == CrewState.Training)
                {
                    stateTab.TabSelect(1);
                    // Reads the timer through userData.GetBuildRecord with the same "training-"
                    // key the detail panel uses.
                    BuildRecordData record = userData.GetBuildRecord("training-" + _trainingID);
                    if (record != null)
                    {
                        timeGauge.InitWithBuildRecord(record);
                    }
                    else
                    {
                        DCLog.Log("Time record not found!");
                    }
                }
                else if (crew.state == CrewState.TrainingComplete)
                {
                    stateTab.TabSelect(2);
                }
            }
        }
    }

    /// <summary>
    /// Any exception from the assignment is swallowed.
    /// </summary>
    private void OnLoadEnd(string path, Object spr)
    {
        try
        {
            iconRender.sprite = spr as Sprite;
        }
        catch { }
    }






    /// <summary>
    /// "standby" starts an assignment, finished training is confirmed, and anything else tries the
    /// detail view. The sound plays on every press, even when ButtonAct_CrewDetail returns without
    /// acting.
    /// </summary>
    public void ButtonAct_TrainingStart()
    {
        if (_trainingID == "standby")
        {
            crewTraining.SelectSlot_TrainingStart(this);
        }
        else if (CrewData.dict.ContainsKey(_trainingID) && CrewData.dict[_trainingID].state == CrewState.TrainingComplete)
        {
            ButtonAct_TrainingComplete();
        }
        else
        {
            ButtonAct_CrewDetail();
        }
        DCUtility.soundPopAtOrigin("get", false);
    }
    public void ButtonAct_UnlockSlot()
    {
        crewTraining.SelectSlot_UnlockSlot(this);
    }
    public void ButtonAct_TrainingComplete()
    {
        if (string.IsNullOrEmpty(_trainingID))
        {
            return;
        }
        CrewData crew = CrewData.dict[_trainingID];
        if (crew.state != CrewState.TrainingComplete)
        {
            return;
        }

        DataClass.Instance.CrewTrainingConfirm(crew.crewUId);
    }
    public void ButtonAct_CrewDetail()
    {
        if (string.IsNullOrEmpty(_trainingID))
        {
            return;
        }
        if (!CrewData.dict.ContainsKey(_trainingID))
        {
            return;
        }
        CrewData crew = CrewData.dict[_trainingID];
        // Detail opens only for a crew still in training.
        if (crew.state != CrewState.Training)
        {
            return;
        }

        crewTraining.SelectSlot_CrewDetail(this);
    }
}
