using UnityEngine;

/// <summary>
/// Loads the dialogue speakers; a concrete subclass so the loader can sit on a GameObject.
/// </summary>
public class DlgSpeakerConstLoader : ConstDataLoader<DlgSpeakerConst>
{
}
