using System;

/// <summary>
/// One skill of a crew member: which skill, its grade (0 to 4, 4 being the top grade S) and its
/// level and experience.
/// </summary>
[Serializable]
public class CrewSkillData
{
    private static readonly string[] gradeNames = { "D", "C", "B", "A", "S" };

    public string skillId;
    public int grade;
    public LevelExp levelExp = new LevelExp();

    /// <summary>
    /// Letter of a grade: 0..4 give D, C, B, A, S; any other grade (such as -1 for a random
    /// recruit) gives "?".
    /// </summary>
    public static string GetGradeName(int grade)
    {
        if (grade < 0 || grade >= gradeNames.Length)
            return "?";
        return gradeNames[grade];
    }

    public string GetGradeName()
    {
        return GetGradeName(grade);
    }

    /// <summary>
    /// Strength of the skill as a fraction: 2% per grade step (grade 0 gives 2%) plus 1% per
    /// level, and half as much again for the crew member's main skill. Example: grade 4 at level 9
    /// as main skill gives (0.10 + 0.09) * 1.5 = 0.285.
    /// </summary>
    public float GetSkillEffect(bool isMainSkill)
    {
        float effect = (grade + 1) * 0.02f + levelExp.Level * 0.01f;
        return isMainSkill ? effect * 1.5f : effect;
    }
}
