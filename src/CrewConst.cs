using System.Collections.Generic;

/// <summary>
/// Constant data of one crew type: name, icon and main skill. Recruits of the type are made by
/// CreateCrewData.
/// </summary>
[System.Serializable]
public class CrewConst : ConstData<CrewConst>
{
    /// <summary>
    /// Grades run from 0 (D) to 4 (S).
    /// </summary>
    const int topGrade = 4;
    /// <summary>
    /// Every crew member has three skills: the main skill first, then two others.
    /// </summary>
    const int skillCount = 3;

    public string crewDefaultName;
    public DCResourceObject crewIconRsc;
    /// <summary>
    /// Id of the crew's first skill (a CrewSkillConst id).
    /// </summary>
    public string mainSkill;

    /// <summary>
    /// Makes a new standby crew member of this type. grade is the grade of the main skill, or -1
    /// for a normal recruit, whose grade is rolled (D most often, A at most). The other two skills
    /// are picked from the remaining crew skills and never exceed the main skill's grade.
    /// </summary>
    public CrewData CreateCrewData(int grade)
    {
        int mainGrade = grade >= 0 ? UnityEngine.Mathf.Min(grade, topGrade) : RollNormalGrade();

        CrewData data = new CrewData();
        data.crewId = id;
        data.crewUId = System.Guid.NewGuid().ToString("N");
        data.crewUname = string.Empty;
        data.onBoardUId = string.Empty;
        data.state = CrewState.Standby;
        data.trainingCount = 0;
        data.skills = new List<CrewSkillData>();
        data.skills.Add(CreateSkill(mainSkill, mainGrade));

        List<string> others = new List<string>();
        if (ConstData<CrewSkillConst>.list != null)
        {
            for (int i = 0; i < ConstData<CrewSkillConst>.list.Count; i++)
            {
                if (ConstData<CrewSkillConst>.list[i].id != mainSkill)
                    others.Add(ConstData<CrewSkillConst>.list[i].id);
            }
        }
        while (data.skills.Count < skillCount)
        {
            // With fewer skills in the table than needed, the main skill fills the rest.
            string skillId = mainSkill;
            if (others.Count > 0)
            {
                int pick = UnityEngine.Random.Range(0, others.Count);
                skillId = others[pick];
                others.RemoveAt(pick);
            }
            data.skills.Add(CreateSkill(skillId, UnityEngine.Random.Range(0, mainGrade + 1)));
        }
        return data;
    }

    static CrewSkillData CreateSkill(string skillId, int grade)
    {
        CrewSkillData skill = new CrewSkillData();
        skill.skillId = skillId;
        skill.grade = grade;
        skill.levelExp = new LevelExp();
        return skill;
    }

    /// <summary>
    /// D 50%, C 30%, B 15%, A 5%.
    /// </summary>
    static int RollNormalGrade()
    {
        int roll = UnityEngine.Random.Range(0, 100);
        if (roll < 50) return 0;
        if (roll < 80) return 1;
        if (roll < 95) return 2;
        return 3;
    }
}
