using System;

/// <summary>
/// The reward for finishing a tip (tutorial); tipId is the key AppData.GetTipRewardData looks up.
/// </summary>
[Serializable]
public class TipCompleteRewardData
{
    public string tipId;
    public string tipName;
    public RewardData rewardData;
}
