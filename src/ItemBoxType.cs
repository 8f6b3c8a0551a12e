/// <summary>
/// Content of an item box dropped in battle. The names are the slot ids of UIGetItemList, which
/// looks its slots up by ToString().
/// </summary>
public enum ItemBoxType
{
    Mineral,
    Gas,
    Gem,
    Exp,
    Atk,
    Def,
    Evade,
    Repair
}
