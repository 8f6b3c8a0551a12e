using UnityEngine;

/// <summary>
/// Loads the stages; a concrete subclass so the loader can sit on a GameObject.
/// </summary>
public class StageConstLoader : ConstDataLoader<StageConst>
{
}
