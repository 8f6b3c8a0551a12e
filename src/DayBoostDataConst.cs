/// <summary>
/// A daily boost (dayBoostMine, dayBoostExp, dayBoostAtk, dayBoostDef): its bonus fraction and its
/// length in seconds.
/// </summary>
[System.Serializable]
public class DayBoostDataConst : ConstData<DayBoostDataConst>
{
    public float boostBonus;
    public float boostDuration;
}
