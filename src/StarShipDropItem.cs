using System;

/// <summary>
/// One item a destroyed ship may drop: its box type, the chance in percent, and the amount range
/// (both ends included).
/// </summary>
[Serializable]
public class StarShipDropItem
{
    public ItemBoxType itemType;
    public float dropRate;
    public int minAmount;
    public int maxAmount;
}
