using UnityEngine;

/// <summary>
/// Loads the stage dialogues; a concrete subclass so the loader can sit on a GameObject.
/// </summary>
public class DlgConstLoader : ConstDataLoader<DlgConst>
{
}
