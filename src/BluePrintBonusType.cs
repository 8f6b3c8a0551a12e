/// <summary>
/// Stat a blueprint adds its bonus to; compared as an int with the confirm dialog's bonus type.
/// </summary>
public enum BluePrintBonusType
{
    ATK,
    DEF,
    EVADE
}
