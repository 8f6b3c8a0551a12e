using System;
using UnityEngine;

/// <summary>
/// The goal of a mission. A once mission has one goal; a step mission can be claimed again and
/// again, each claim moving to the next goal in goalCount (the last one repeats).
/// </summary>
[Serializable]
public class MissionAchieveData
{
    public enum AchieveType
    {
        once,
        step,
    }

    public AchieveType achieveType;
    public int[] goalCount;

    /// <summary>
    /// The goal after rewardCount claims. Example: goals {1, 5, 10} give 1, then 5, then 10 for
    /// every later claim; a once mission always answers its first goal.
    /// </summary>
    public int GetMissionGoalCount(int rewardCount)
    {
        if (goalCount == null || goalCount.Length == 0)
            return 1;
        if (achieveType != AchieveType.step)
            return goalCount[0];
        return goalCount[Mathf.Clamp(rewardCount, 0, goalCount.Length - 1)];
    }
}
