using UnityEngine;

/// <summary>
/// One entry of AudioProvider's sound table: the clip and how it is played. useDontDestoryPool
/// sends it to the "audioLong" pool instead of the normal "audio" one.
/// </summary>
[System.Serializable]
public class DCAudioData
{
    public string name;
    public AudioClip clip;
    public float volume = 1f;
    public float pitch = 1f;
    public float range = 500f;
    public float spread = 0f;
    public bool useDontDestoryPool = false;
}
