using UnityEngine;

/// <summary>
/// A crew card in the market and roster pages: portrait, name, grade and state. A tap sends
/// "SelectCrew" with the card's crew to _activator. A null crew hides the card.
/// </summary>
public class CrewSimpleEntity : MonoBehaviour
{
    public GameObject _activator;

    public SpriteRenderer crewSpr;
    public TextMesh nameText;
    public TextMesh gradeText;
    public GameObject trainingMarkObj;
    public GameObject trainingCompleteMarkObj;
    public GameObject onBoardMarkObj;

    private CrewData _crewData;

    public void Init(CrewData crewData)
    {
        _crewData = crewData;

        if (_crewData == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        CrewConst crewConst = ConstData<CrewConst>.dict[_crewData.crewId];
        if (crewSpr != null)
            crewSpr.sprite = crewConst.crewIconRsc.Load<Sprite>("parts");

        if (nameText != null)
            nameText.text = string.IsNullOrEmpty(_crewData.crewUname) ? Localization.Get(crewConst.crewDefaultName).ToUpper() : _crewData.crewUname;

        // The grade shown is the first skill's, as on the other crew tiles.
        if (gradeText != null)
            gradeText.text = _crewData.skills.Count > 0 ? _crewData.skills[0].GetGradeName() : string.Empty;

        if (trainingMarkObj != null)
            trainingMarkObj.SetActive(_crewData.state == CrewState.Training);
        if (trainingCompleteMarkObj != null)
            trainingCompleteMarkObj.SetActive(_crewData.state == CrewState.TrainingComplete);
        if (onBoardMarkObj != null)
            onBoardMarkObj.SetActive(_crewData.state == CrewState.OnBoard);
    }

    public void ButtonAct_Select()
    {
        if (_crewData == null || _activator == null)
            return;

        // The receiver (UICrewHiring or UICrewStandby) must define "SelectCrew(CrewData)".
        _activator.SendMessage("SelectCrew", _crewData);
    }
}
