/// <summary>
/// Product numbers for PurchaseHandler.BuyItem; the non-consumable packages are numbers 6 to 9.
/// </summary>
public static class OBJECTPRICE
{
    public const int NON_CONSUMABLE_PARK1 = 6;
    public const int NON_CONSUMABLE_PARK4 = 9;
}
