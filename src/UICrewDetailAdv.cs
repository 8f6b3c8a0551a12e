using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Crew detail panel of the hangar: portrait, name, skills, training count and where the crew
/// member is (standby, training, or on board). Init must be given a uid in CrewData.dict.
/// </summary>
public class UICrewDetailAdv : MonoBehaviour
{
    public Text nameText;
    public SpriteRenderer crewImage;
    public CrewSkillSimpleEntity[] skillEntity;
    public TextMesh trainingCountText;
    /// <summary>
    /// 0 standby, 1 training, 2 training complete, 3 on board.
    /// </summary>
    public DCTab stateTab;

    private string _crewUID;

    /// <summary>
    /// Subscribed only while enabled so a hidden panel never reacts to training events.
    /// </summary>
    private void OnEnable()
    {
        DataClass.Instance.OnCrewTrainingComplete.OnAction += OnCrewStateChange;
        DataClass.Instance.OnCrewTrainingConfirm.OnAction += OnCrewStateChange;
    }

    private void OnDisable()
    {
        DataClass.Instance.OnCrewTrainingComplete.OnAction -= OnCrewStateChange;
        DataClass.Instance.OnCrewTrainingConfirm.OnAction -= OnCrewStateChange;
    }

    private void OnCrewStateChange(string crewUID)
    {
        // The event fires for every crew; only the one shown here is redrawn.
        if (crewUID == _crewUID)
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

        crewImage.sprite = crewConst.crewIconRsc.Load<Sprite>("parts");
        nameText.text = string.IsNullOrEmpty(crewData.crewUname) ? Localization.Get(crewConst.crewDefaultName).ToUpper() : crewData.crewUname;

        for (int i = 0; i < skillEntity.Length; i++)
        {
            // Only the first skill is the main one; missing skills hide their rows.
            skillEntity[i].Init(i < crewData.skills.Count ? crewData.skills[i] : null, i == 0);
        }

        // Training is capped at three sessions.
        trainingCountText.text = string.Format("{0} : {1}/{2}", Localization.Get("trainingCount").ToUpper(), crewData.trainingCount, 3);

        switch (crewData.state)
        {
            case CrewState.Training:
                stateTab.TabSelect(1);
                break;
            case CrewState.TrainingComplete:
                stateTab.TabSelect(2);
                break;
            case CrewState.OnBoard:
                stateTab.TabSelect(3);
                break;
            default:
                stateTab.TabSelect(0);
                break;
        }
    }
}
