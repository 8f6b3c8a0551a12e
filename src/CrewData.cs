using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One crew member. dict finds a crew member by crewUId; UserData.DataInit rebuilds it from
/// UserData.crewList after a load. skills[0] is the main skill.
/// </summary>
[Serializable]
public class CrewData
{
    public static Dictionary<string, CrewData> dict = new Dictionary<string, CrewData>();

    public string crewId;
    public string crewUId;
    /// <summary>Name given by the player; empty means the default name of the crew const.</summary>
    public string crewUname;
    public CrewState state;
    /// <summary>Ship UID or mine crewOnBoardID the crew member sits on; empty when free.</summary>
    public string onBoardUId;
    public List<CrewSkillData> skills = new List<CrewSkillData>();
    /// <summary>Trainings done so far (at most 3).</summary>
    public int trainingCount;

    public CrewData()
    {
        crewUId = Guid.NewGuid().ToString("N");
        crewUname = string.Empty;
        onBoardUId = string.Empty;
        state = CrewState.Standby;
    }

    /// <summary>
    /// The name to record: the player's name for the crew member (isDefaultName false), or the
    /// localisation key of the crew const's default name (isDefaultName true).
    /// </summary>
    public string GetName(out bool isDefaultName)
    {
        isDefaultName = string.IsNullOrEmpty(crewUname);
        return isDefaultName ? ConstData<CrewConst>.dict[crewId].crewDefaultName : crewUname;
    }

    /// <summary>
    /// The name as shown: the player's name, or the localised default name.
    /// </summary>
    public string GetName()
    {
        bool isDefaultName;
        string name = GetName(out isDefaultName);
        return isDefaultName ? Localization.Get(name) : name;
    }

    /// <summary>
    /// The shown name cut to 8 characters with "..", for small slots.
    /// </summary>
    public string GetShortName()
    {
        string name = GetName();
        return name.Length > 8 ? name.Substring(0, 8) + ".." : name;
    }

    /// <summary>
    /// Hiring price in minerals: 500 per grade step of every skill, at least 500. Example: grades
    /// 2, 1, 0 give 500 * (3 + 2 + 1) = 3000.
    /// </summary>
    public DCCost GetHireCost()
    {
        int amount = 0;
        for (int i = 0; i < skills.Count; i++)
        {
            amount += (skills[i].grade + 1) * 500;
        }
        return new DCCost(DCCostType.Mineral, Mathf.Max(500, amount));
    }

    /// <summary>
    /// Effect of the given skill in whole percent, summed over the crew member's skills with that
    /// id (the main skill counts more); 0 when the crew member does not have it.
    /// </summary>
    public int GetSkillEffect(string skillId)
    {
        float effect = 0f;
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].skillId == skillId)
            {
                effect += skills[i].GetSkillEffect(i == 0);
            }
        }
        return Mathf.RoundToInt(effect * 100f);
    }

    /// <summary>
    /// Training can still improve something: some skill is below grade 4 or below its full level.
    /// </summary>
    public bool IsTrainingAvailable()
    {
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].grade < 4 || skills[i].levelExp.Level < skills[i].levelExp.GetMaxLevel() - 1)
                return true;
        }
        return false;
    }
}
