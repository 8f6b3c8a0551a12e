/// <summary>
/// Currency of a DCCost. free is the default (value 0) and notAvailable marks a price that cannot
/// be paid; only Gem, Mineral and Gas are real currencies.
/// </summary>
public enum DCCostType
{
    free,
    Mineral,
    Gas,
    Gem,
    notAvailable
}
