using System;

/// <summary>
/// One reward: what kind, which item(s), how many and, for crew and blueprints, the grade
/// (blueprints: 0, 1, 2 = B, A, S). A new RewardData is None, which grants nothing.
/// </summary>
[Serializable]
public class RewardData
{
    public enum RewardType
    {
        None,
        Mineral,
        Gas,
        Gem,
        Crew,
        BluePrint,
        Parts,
        Ship,
        Mines,
    }

    public RewardType rewardType;
    /// <summary>Single id (ship, crew or part); used when rewardIDs is null or empty.</summary>
    public string rewardID;
    /// <summary>Several ids; for Mines each entry is "gas,&lt;n&gt;" or "mineral,&lt;n&gt;".</summary>
    public string[] rewardIDs;
    public int rewardNum;
    public int grade;
}
