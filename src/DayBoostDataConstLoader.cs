using UnityEngine;

/// <summary>
/// Loads the daily boosts; a concrete subclass so the loader can sit on a GameObject.
/// </summary>
public class DayBoostDataConstLoader : ConstDataLoader<DayBoostDataConst>
{
}
