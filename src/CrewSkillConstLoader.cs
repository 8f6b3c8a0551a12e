using UnityEngine;

/// <summary>
/// Loads the crew skills; a concrete subclass so the loader can sit on a GameObject.
/// </summary>
public class CrewSkillConstLoader : ConstDataLoader<CrewSkillConst>
{
}
