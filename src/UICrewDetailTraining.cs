/*
 * Shows one crew member's training detail: portrait, name, skills, remaining time, and tabs for
 * training in progress or finished. UICrewTraining calls Init with the crew UId. While the panel
 * is enabled, it redraws whenever DataClass reports that same crew's training complete. A rename
 * goes through the touch keyboard and writes the new name into the shared CrewData entry.
 */
using UnityEngine;

public class UICrewDetailTraining : MonoBehaviour {
    public TextMesh nameText;
    public SpriteRenderer crewImage;
    public CrewSkillSimpleEntity[] skillEntity;
    public DCTab stateTab;
    public DCTab btnTab;

    public TextMesh trainingCountText;

    public UITimeGauge timeGauge;

    /// <summary>
    /// Used as the key into CrewData.dict and in the "training-" timer name, so Init must set it
    /// before any redraw.
    /// </summary>
    private string _crewUID;


    private void OnEnable()
    {
        DataClass.Instance.OnCrewTrainingComplete.OnAction += OnCrewTrainingComplete;
    }
    private void OnDisable()
    {
        DataClass.Instance.OnCrewTrainingComplete.OnAction -= OnCrewTrainingComplete;
    }

    /// <summary>
    /// Events for other crew are ignored, so several open panels do not redraw one another.
    /// </summary>
    private void OnCrewTrainingComplete(string id)
    {
        if (id == _crewUID)
        {
            UpdateUI();
        }
    }

    public void Init(string crewUID)
    {
        _crewUID = crewUID;
        UpdateUI();
    }

    private void UpdateUI()
    {
        CrewData crewData = CrewData.dict[_crewUID];
        CrewConst crewConst = ConstData<CrewConst>.dict[crewData.crewId];

        // A training timer exists only while training runs; without one, the gauge keeps whatever
        // it showed before.
        BuildRecordData buildRecord = TimerBuildRecord.GetTimerRecord("training-" + _crewUID);
        if (buildRecord != null)
        {
            timeGauge.InitWithBuildRecord(buildRecord);
        }

        crewImage.sprite = crewConst.crewIconRsc.Load<Sprite>(null);
        if (string.IsNullOrEmpty(crewData.crewUname))
        {
            nameText.text = Localization.Get(crewConst.crewDefaultName).ToUpper();
        }
        else
        {
            nameText.text = crewData.crewUname;
        }
        for (int i = 0; i < skillEntity.Length; i++)
        {
            // Expects at least skillEntity.Length skills; only the first entity gets true as its
            // second argument.
            skillEntity[i].Init(crewData.skills[i], i == 0 ? true : false);
        }
        // States other than Training and TrainingComplete leave both tabs as they were.
        if (crewData.state == CrewState.Training)
        {
            stateTab.TabSelect(1);
            btnTab.TabSelect(0);
        }
        else if (crewData.state == CrewState.TrainingComplete)
        {
            stateTab.TabSelect(0);
            trainingCountText.text = Localization.Get("trainingComplete").ToUpper();
            btnTab.TabSelect(1);
        }
    }

    public void ButtonAct_EditName()
    {
        CrewData crewData = CrewData.dict[_crewUID];
        // The pause cover stays up until Action_Rename receives a completed edit.
        DCTouchKeyboard.Open(Action_Rename, crewData.crewUname);
        MenuProvider.Instance.InstanceMenu("pauseCover", "UIAnchor");
    }

    private void Action_Rename(bool isComplete, string nameStr)
    {
        if (isComplete)
        {
            CrewData crewData = CrewData.dict[_crewUID];
            crewData.crewUname = nameStr;
            MenuProvider.Instance.DestroyMenu("pauseCover");
            UpdateUI();
            UICrewTab._isChange = true;
        }
    }
}
