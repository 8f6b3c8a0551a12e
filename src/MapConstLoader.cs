using UnityEngine;

/// <summary>
/// Loads the battle maps; a concrete subclass so the loader can sit on a GameObject.
/// </summary>
public class MapConstLoader : ConstDataLoader<MapConst>
{
}
