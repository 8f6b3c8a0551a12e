/// <summary>
/// Kind of entry written to the event history (UIHistory.AddEvent).
/// </summary>
public enum EventHistoryType
{
    ShipBuildComplete,
    ShipUpgradeComplete,
    ShipRepairComplete,
    PartBuildComplete,
    TechLevelUpComplete,
    CrewTrainingComplete,
    CrewLevelUp,
    MiningReport,
}
