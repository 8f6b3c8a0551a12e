using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sound table: sounds by name, as DCUtility's sound helpers ask for them. A name not in
/// audioList has no sound (GetAudioData returns null), and the helpers then play nothing.
/// The same sound starts at most once every minInterval seconds (real time), so a burst of hits
/// does not stack one clip many times over.
/// </summary>
public class AudioProvider : MonoBehaviour
{
    public static AudioProvider Instance = null;

    public List<DCAudioData> audioList = new List<DCAudioData>();
    public float minInterval = 0.05f;

    Dictionary<string, DCAudioData> audioDict;
    Dictionary<DCAudioData, float> lastPlayTime = new Dictionary<DCAudioData, float>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public DCAudioData GetAudioData(string name)
    {
        if (audioDict == null)
        {
            audioDict = new Dictionary<string, DCAudioData>();
            for (int i = 0; i < audioList.Count; i++)
            {
                if (audioList[i] != null && !string.IsNullOrEmpty(audioList[i].name))
                {
                    audioDict[audioList[i].name] = audioList[i];
                }
            }
        }
        DCAudioData data;
        if (name != null && audioDict.TryGetValue(name, out data))
        {
            return data;
        }
        return null;
    }

    /// <summary>
    /// True if the sound may start now; it then counts as started.
    /// </summary>
    public bool GetSoundIsAvailable(DCAudioData data)
    {
        if (data == null)
        {
            return false;
        }
        float now = Time.realtimeSinceStartup;
        float last;
        if (lastPlayTime.TryGetValue(data, out last) && now - last < minInterval)
        {
            return false;
        }
        lastPlayTime[data] = now;
        return true;
    }

    /// <summary>
    /// Puts sound name on the given source (clip, volume with the effect setting, pitch, range).
    /// Nothing is heard: sounds play nothing here.
    /// </summary>
    public void PlayAudioSource(AudioSource source, string name)
    {
        DCAudioData data = GetAudioData(name);
        if (source == null || data == null)
        {
            return;
        }
        float effectVolume = SettingData.Instance != null ? SettingData.Instance.effectVolume : 1f;
        source.clip = data.clip;
        source.volume = data.volume * effectVolume;
        source.pitch = data.pitch;
        source.maxDistance = data.range;
        source.minDistance = data.range / 2;
        source.spread = data.spread;
    }
}
