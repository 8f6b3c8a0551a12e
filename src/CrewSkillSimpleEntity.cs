using UnityEngine;

/// <summary>
/// One skill row of a crew card: icon, grade and level. The main skill (the crew's first) shows
/// its mark; a null skill hides the row.
/// </summary>
public class CrewSkillSimpleEntity : MonoBehaviour
{
    public SpriteRenderer skillIconSpr;
    public TextMesh gradeText;
    public TextMesh levelText;
    public GameObject mainSkillMark;

    public void Init(CrewSkillData skillData, bool isMainSkill)
    {
        if (skillData == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        // A skill id missing from the skill table leaves the icon empty.
        CrewSkillConst skillConst;
        if (skillIconSpr != null)
            skillIconSpr.sprite = ConstData<CrewSkillConst>.dict.TryGetValue(skillData.skillId, out skillConst) ? skillConst.skillIcon : null;

        if (gradeText != null)
            gradeText.text = skillData.GetGradeName();

        // Levels are stored from 0 and shown from 1.
        if (levelText != null)
            levelText.text = string.Format("LV {0}", skillData.levelExp.Level + 1);

        if (mainSkillMark != null)
            mainSkillMark.SetActive(isMainSkill);
    }
}
