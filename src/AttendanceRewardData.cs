using System;

/// <summary>
/// Attendance reward tables: one reward per day of the daily cycle, and rewards for reaching a
/// streak of chainNum days in a row.
/// </summary>
[Serializable]
public class AttendanceRewardData
{
    [Serializable]
    public class ChainReward
    {
        public int chainNum;
        public RewardData reward;
    }

    public RewardData[] dailyAttReward;
    public ChainReward[] chainReward;
}
