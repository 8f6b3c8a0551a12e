using UnityEngine;

/// <summary>
/// Loads the crew types; a concrete subclass so the loader can sit on a GameObject.
/// </summary>
public class CrewConstLoader : ConstDataLoader<CrewConst>
{
}
