using System;

/// <summary>
/// Saved progress of one campaign stage (UserData.GetStageData).
/// </summary>
[Serializable]
public class StageData
{
    public string stageId;
    public bool isPlayable;
    public bool isComplete;
    public int highScore;
    public bool mineralMineDiscoverd;
    public bool gasMineDiscovered;
}
