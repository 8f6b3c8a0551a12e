using UnityEngine;

/// <summary>
/// Loads the part skills; a concrete subclass so the loader can sit on a GameObject.
/// </summary>
public class PartsSkillConstLoader : ConstDataLoader<PartsSkillConst>
{
}
