using System;

/// <summary>
/// One mission: its description key, the id its progress is counted under
/// (UserData.AddMissionCount), its goal and its reward.
/// </summary>
[Serializable]
public class MissionData
{
    public string missionDesc;
    public string missionTargetId;
    public MissionAchieveData achieve;
    public RewardData reward;
}
