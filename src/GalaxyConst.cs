/// <summary>
/// A galaxy: its name and its stages in play order. Campaign galaxies are numbered by their place
/// in the id-sorted list; the pvp modes are the galaxies pvp-survival and pvp-team.
/// </summary>
[System.Serializable]
public class GalaxyConst : ConstData<GalaxyConst>
{
    public string galaxyName;
    /// <summary>
    /// Stage ids (StageConst) in order.
    /// </summary>
    public string[] stageID;
    /// <summary>
    /// Number of stages to clear; the galaxy is complete when stage stageLength-1 is won.
    /// </summary>
    public int stageLength;
}
