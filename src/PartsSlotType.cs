/// <summary>
/// Kind of slot a part fits in. All is only a filter value that matches every kind.
/// </summary>
public enum PartsSlotType
{
    Weapon,
    Addon,
    Crew,
    Thruster,
    All
}
