/*
 * Static helpers shared across the game: collection seeding, unique-id strings, abbreviated
 * numbers, clock-style and unit-style time text, and sound playback. The sound methods read the
 * effect volume from SettingData and look up clip settings through AudioProvider. They then either
 * spawn a prefab from a PoolManager pool or build a fresh persistent GameObject, and configure its
 * AudioSource before calling init and Startup on the control component. Most of them return early
 * during the first half second after sceneStartTime. The StringBuilder variants clear and refill a
 * caller-owned builder instead of returning a new string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using PathologicalGames;

public static class DCUtility
{
    /// <summary>
    /// Start of the half-second window, in Time.time seconds, during which the name-based sound
    /// methods play nothing.
    /// </summary>
    public static float sceneStartTime;

    /// <summary>
    /// Returns dic itself, or a new dictionary when dic is null, so callers must keep the return
    /// value. Missing keys are added with 0, keys already present keep their values, and a key
    /// repeated in keys is added once.
    /// </summary>
    public static Dictionary<string, int> DictionaryInit(Dictionary<string, int> dic, params string[] keys)
    {
        if (dic == null) 
            dic = new Dictionary<string, int>();

        for (int i = 0; i < keys.Length; ++i)
        {
            if (dic.ContainsKey(keys[i]) == false) dic.Add(keys[i], 0);
        }

        return dic;
    }

    /// <summary>
    /// Same pattern as DictionaryInit for a list: items already present or repeated in items are
    /// not added twice, and a null list is replaced by a new one that is returned.
    /// </summary>
    public static List<string> ListInit(List<string> list, params string[] items)
    {
        if (list == null)
            list = new List<string>();

        for (int i = 0; i < items.Length; ++i)
        {
            if (list.Contains(items[i]) == false) list.Add(items[i]);
        }

        return list;
    }

    /// <summary>
    /// Counter appended to each UID so that ids built within the same time tick still differ; it
    /// only ever increases here.
    /// </summary>
    public static double uidPrefixCount = 0;
    /// <summary>
    /// Builds prefix, then whole millionths of a day of local time measured past the fixed offset
    /// 43333 on the OLE Automation date scale, then the counter padded to four digits (7 gives
    /// "0007", 12345 stays "12345").
    /// </summary>
    public static string GetUID(string prefix)
    {
        string uid = prefix;
        uid += ((long)Math.Floor((DateTime.Now.ToOADate() - 43333) * 1000000d)).ToString();
        uid += uidPrefixCount.ToString("0000");
        // The replacements run over the whole string, so dots and hyphens in the prefix are
        // removed too, and a negative time term loses its sign.
        uid = uid.Replace(".", string.Empty);
        uid = uid.Replace("-", string.Empty);

        DCUtility.uidPrefixCount++;

        return uid;
    }

    /// <summary>
    /// Picks the largest power-of-1000 band the value reaches and shows it with at most one
    /// decimal, so 1,234,567 becomes "1.2m", or "1.2M" with capital. Values under 1000, including
    /// all negatives, print as plain integers.
    /// </summary>
    public static string longToSimple(long num, bool capital = false)
    {
        if (num >= 1000000000000000000L)
        {
            return ((float)(num / 1000000000000000000f)).ToString("0.#") + ((capital) ? "E" : "e");
        } 
        else if (num >= 1000000000000000L)
        {
            return ((float)(num / 1000000000000000f)).ToString("0.#") + ((capital) ? "P" : "p");
        }
        else if (num >= 1000000000000L)
        {
            return ((float)(num / 1000000000000f)).ToString("0.#") + ((capital) ? "T" : "t");
        }
        else if (num >= 1000000000L)
        {
            return ((float)(num / 1000000000f)).ToString("0.#") + ((capital) ? "G" : "g");
        }
        else if (num >= 1000000L)
        {
            return ((float)(num / 1000000f)).ToString("0.#") + ((capital) ? "M" : "m");
        }
        else if (num >= 1000L)
        {
            return ((float)(num / 1000f)).ToString("0.#") + ((capital) ? "K" : "k");
        }
        else
        {
            return num.ToString("0");
        }
    }

    /// <summary>
    /// Uses the same bands as longToSimple but writes into the cleared builder with a space before
    /// the suffix, so 1,234,567 becomes "1.2 m".
    /// </summary>
    public static void longToSimpleSB(StringBuilder text, long num, bool capital = false)
    {
        text.Remove(0, text.Length);
        if (num >= 1000000000000000000L)
        {
            text.AppendFormat("{0:0.#} {1}", (float)(num / 1000000000000000000f), (capital) ? "E" : "e");
        } 
        else if (num >= 1000000000000000L)
        {
            text.AppendFormat("{0:0.#} {1}", (float)(num / 1000000000000000f), (capital) ? "P" : "p");
        }
        else if (num >= 1000000000000L)
        {
            text.AppendFormat("{0:0.#} {1}", (float)(num / 1000000000000f), (capital) ? "T" : "t");
        }
        else if (num >= 1000000000L)
        {
            text.AppendFormat("{0:0.#} {1}", (float)(num / 1000000000f), (capital) ? "G" : "g");
        }
        else if (num >= 1000000L)
        {
            text.AppendFormat("{0:0.#} {1}", (float)(num / 1000000f), (capital) ? "M" : "m");
        }
        else if (num >= 1000L)
        {
            text.AppendFormat("{0:0.#} {1}", (float)(num / 1000f), (capital) ? "K" : "k");
        }
        else
        {
            text.AppendFormat("{0:0}", num);
        }
    }

    /// <summary>
    /// Chooses three fields by magnitude. With days it shows days:hours:minutes and drops seconds;
    /// with hours it shows hours:minutes:seconds; otherwise it shows unpadded minutes and then
    /// seconds. So 65 s becomes "1:05", and 1 day 2 h 3 min becomes "01:02:03".
    /// </summary>
    public static string GetTimeString(TimeSpan time)
    {
        string ret = string.Empty;
        if (time.Days > 0)
        {
            ret = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Days, time.Hours, time.Minutes);
        }
        else if (time.Hours > 0)
        {
            ret = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        }
        else
        {
            ret = string.Format("{0:D}:{1:D2}", time.Minutes, time.Seconds);
        }

        return ret;
    }

    /// <summary>
    /// day holds whole hours (seconds / 3600) and hour holds the whole minutes left after those
    /// hours. 3725 s gives day 1, hour 2 and 5 seconds, so "1:02:05"; 75 s skips the first field
    /// and gives "01:15"; 42 s gives "42".
    /// </summary>
    public static string GetTimeString(float seconds, int underDotLength = 0)
    {
        float checkTime = seconds;

        StringBuilder text = new StringBuilder(string.Empty, 20);

        int day = (int)(seconds / 3600);

        if (checkTime >= 3600)
        {
            text.Append(day.ToString());
            text.Append(":");
        }

        seconds -= day * 3600;
        int hour = (int)(seconds / 60);

        if (checkTime >= 60)
        {

            text.Append(hour.ToString("D2"));
            text.Append(":");
        }

        seconds -= hour * 60;

        // Fraction digits are truncated, not rounded: 5.678 s with underDotLength 2 gives "05" and
        // then floor(67.8) = 67, so "05.67". The format is assembled at run time as D plus the
        // length, which keeps leading zeros in the fraction.
        if (underDotLength > 0)
        {
            int sec = (int)seconds;
            text.Append(sec.ToString("D2"));

            float underDot = seconds - Mathf.Floor(seconds);
            underDot = Mathf.Floor(underDot * Mathf.Pow(10, underDotLength));

            text.AppendFormat(".{0:D" + underDotLength + "}", (int)underDot);
        }
        else
        {
            int sec = (int)seconds;
            text.Append(sec.ToString("D2"));
        }

        return text.ToString();
    }

    /// <summary>
    /// Unit-suffixed variant of the same split, with unpadded numbers, so 3725 s gives "1h 2min
    /// 5s". Zero whole seconds are omitted, so 3600 s gives "1h 0min ".
    /// </summary>
    public static string GetTimeStringStr(float seconds, int underDotLength = 0)
    {
        StringBuilder text = new StringBuilder(string.Empty, 20);

        float checkTime = seconds;

        int day = (int)(seconds / 3600);

        if (checkTime >= 3600)
        {
            text.Append(day.ToString());
            text.Append("h ");
        }

        seconds -= day * 3600;
        int hour = (int)(seconds / 60);

        if (checkTime >= 60)
        {

            text.Append(hour.ToString(string.Empty));
            text.Append("min ");
        }

        seconds -= hour * 60;

        // Seconds are written only when the whole or the fractional part is nonzero, and the
        // suffix follows the fraction digits, so 2.5 s with length 1 gives "2.5s".
        if (underDotLength > 0)
        {
            int sec = (int)seconds;
            float underDot = seconds - Mathf.Floor(seconds);
            underDot = Mathf.Floor(underDot * Mathf.Pow(10, underDotLength));

            if (sec > 0 || underDot > 0)
            {
                text.Append(sec.ToString(string.Empty));
            }

            if (underDot > 0)
            {
                text.AppendFormat(".{0:D" + underDotLength + "}s", (int)underDot);
            }
        }
        else
        {
            int sec = (int)seconds;

            if (sec > 0)
            {
                text.Append(sec.ToString(string.Empty));
                text.Append("s");
            }
        }

        return text.ToString();
    }

    /// <summary>
    /// Gives the same output as GetTimeStringStr, except that the hour, minute and second suffixes
    /// are Korean unit words.
    /// </summary>
    public static string GetTimeStringStrKR(float seconds, int underDotLength = 0)
    {
        StringBuilder text = new StringBuilder(string.Empty, 20);

        float checkTime = seconds;

        int day = (int)(seconds / 3600);

        if (checkTime >= 3600)
        {
            text.Append(day.ToString());
            text.Append("시간 ");
        }

        seconds -= day * 3600;
        int hour = (int)(seconds / 60);

        if (checkTime >= 60)
        {

            text.Append(hour.ToString(string.Empty));
            text.Append("분 ");
        }

        seconds -= hour * 60;

        if (underDotLength > 0)
        {
            int sec = (int)seconds;
            float underDot = seconds - Mathf.Floor(seconds);
            underDot = Mathf.Floor(underDot * Mathf.Pow(10, underDotLength));

            if (sec > 0 || underDot > 0)
            {
                text.Append(sec.ToString(string.Empty));
            }

            if (underDot > 0)
            {
                text.AppendFormat(".{0:D" + underDotLength + "}초", (int)underDot);
            }
        }
        else
        {
            int sec = (int)seconds;

            if (sec > 0)
            {
                text.Append(sec.ToString(string.Empty));
                text.Append("초");
            }
        }

        return text.ToString();
    }

    /// <summary>
    /// Builder-filling twin of GetTimeString(float, int): it clears timeText first and then writes
    /// the same colon-separated text, for example 3725 s as "1:02:05".
    /// </summary>
    public static void GetTimeStringSB(StringBuilder timeText, float seconds, int underDotLength = 0)
    {
        float checkTime = seconds;

        timeText.Remove(0, timeText.Length);

        int day = (int)(seconds / 3600);

        if (checkTime >= 3600)
        {
            timeText.Append(day.ToString());
            timeText.Append(":");
        }

        seconds -= day * 3600;
        int hour = (int)(seconds / 60);

        if (checkTime >= 60)
        {
            timeText.Append(hour.ToString("D2"));
            timeText.Append(":");
        }

        seconds -= hour * 60;

        if (underDotLength > 0)
        {
            int sec = (int)seconds;

            timeText.Append(sec.ToString("D2"));

            float underDot = seconds - Mathf.Floor(seconds);
            underDot = Mathf.Floor(underDot * Mathf.Pow(10, underDotLength));

            timeText.AppendFormat(".{0:D" + underDotLength + "}", (int)underDot);
        }
        else
        {
            int sec = (int)seconds;

            timeText.Append(sec.ToString("D2"));
        }
    }

    /// <summary>
    /// Builder-filling variant of the unit-suffixed format. Unlike GetTimeStringStr it always
    /// writes seconds, so 60 s gives "1min 0s" and 2.5 s with length 1 gives "2.5s".
    /// </summary>
    public static void GetTimeStringStrSB(StringBuilder timeText, float seconds, int underDotLength = 0)
    {
        float checkTime = seconds;

        timeText.Remove(0, timeText.Length);

        int day = (int)(seconds / 3600);

        if (checkTime >= 3600)
        {
            timeText.Append(day.ToString());
            timeText.Append("h ");
        }

        seconds -= day * 3600;
        int hour = (int)(seconds / 60);

        if (checkTime >= 60)
        {

            timeText.Append(hour.ToString(string.Empty));
            timeText.Append("min ");
        }

        seconds -= hour * 60;

        if (underDotLength > 0)
        {
            int sec = (int)seconds;

            timeText.Append(sec.ToString(string.Empty));

            float underDot = seconds - Mathf.Floor(seconds);
            underDot = Mathf.Floor(underDot * Mathf.Pow(10, underDotLength));

            timeText.AppendFormat(".{0:D" + underDotLength + "}s", (int)underDot);
        }
        else
        {
            int sec = (int)seconds;

            timeText.Append(sec.ToString(string.Empty));
            timeText.Append("s");
        }
    }

    /// <summary>
    /// Plays through a fresh GameObject instead of a pool, and the object survives scene loads. Its
    /// volume is the clip volume times the volume argument times the effect volume, for example 0.8
    /// × 0.5 × 1 = 0.4.
    /// </summary>
    public static void soundPopVolume(string name, float volume, Vector3 pos, bool isLoop = false)
    {
        // 게임 시작 0.5초간 발생하는 알수없는 버그를 회피하기 위해
        if (Time.time - sceneStartTime < 0.5f)
        {
            return;
        }
   
        if (SettingData.Instance.effectVolume == 0f)
        {
            return;
        }

        DCAudioData audioData = AudioProvider.Instance.GetAudioData(name);
        if (audioData == null)
        {
            return;
        }

        GameObject audioObject = new GameObject("audio-" + name);
        audioObject.transform.position = pos;
        GameObject.DontDestroyOnLoad(audioObject);
        AudioSource audioSource = audioObject.AddComponent<AudioSource>();
        DCAudioControl audioControl = audioObject.AddComponent<DCAudioControl>();

        audioSource.clip = audioData.clip;
        audioSource.loop = isLoop;
        audioSource.volume = audioData.volume * volume * SettingData.Instance.effectVolume;
        audioSource.maxDistance = audioData.range;
        // Every sound method sets the minimum distance to half the clip's range, so range 40
        // leaves the sound unattenuated within 20 units.
        audioSource.minDistance = audioData.range / 2;
        audioSource.spread = audioData.spread;
        audioSource.pitch = audioData.pitch;

        // Every sound method keeps this order: configure the source, then init, then Startup.
        audioControl.endWithSoundOver = true;
        audioControl.init();
        audioControl.Startup();
    }

    /// <summary>
    /// A pitch of 0 makes soundPopPoolSpawn keep the clip's own pitch, and a zero position makes
    /// the sound non-spatial.
    /// </summary>
    public static void soundPopAtOriginPoolSpawn(string name, bool isLoop = false)
    {
        DCUtility.soundPopPoolSpawn(name, Vector3.zero, 0, isLoop);
    }

    public static void soundPopAtOriginPoolSpawn(string name, float pitch, bool isLoop = false)
    {
        DCUtility.soundPopPoolSpawn(name, Vector3.zero, pitch, isLoop);
    }

    /// <summary>
    /// Always fully 3D. It is skipped when a player fleet exists more than 1000 units from pos
    /// (squared distance above 1,000,000), unless ignoreDistanceOption is true.
    /// </summary>
    public static void sound3DPopPoolSpawn(string name, Vector3 pos, float pitch, bool isLoop = false, bool ignoreDistanceOption = false)
    {
        // 게임 시작 0.5초간 발생하는 알수없는 버그를 회피하기 위해
        if (Time.time - sceneStartTime < 0.5f)
        {
            return;
        }
   

        if (SettingData.Instance == null)
        {
            return;
        }

        if (SettingData.Instance.effectVolume == 0f)
        {
            return;
        }

	    if (GameData.playerFleet != null && ignoreDistanceOption == false)
	    {
	        if ((GameData.playerFleet.position - pos).sqrMagnitude > 1000000)
	        {
	            return;
	        }
	    }
	    DCAudioData audioData = AudioProvider.Instance.GetAudioData(name);
	    if (audioData == null)
	    {
	        return;
	    }

        if (AudioProvider.Instance.GetSoundIsAvailable(audioData) == false)
        {
            return;
        }

		DCAudioControlPoolSpawner audioObject;
        // Clips flagged useDontDestoryPool go to the "audioLong" pool and all others to "audio". A
        // missing pool is created on first use, and after that both branches spawn the same way.
        string poolName = (audioData.useDontDestoryPool == true) ? "audioLong" : "audio";
        if (PoolManager.Pools.ContainsKey(poolName) == false)
        {
            PoolManager.Pools.Create(poolName);
            // The prefab is loaded from Resources on each call and must carry both
            // DCAudioControlPoolSpawner and AudioSource for the following lines to work.
            audioObject = PoolManager.Pools[poolName].Spawn(Resources.Load<GameObject>("audioPrefab"), pos, Quaternion.identity).GetComponent<DCAudioControlPoolSpawner>();
        }
        else
        {
            audioObject = PoolManager.Pools[poolName].Spawn(Resources.Load<GameObject>("audioPrefab"), pos, Quaternion.identity).GetComponent<DCAudioControlPoolSpawner>();
        }

        AudioSource audioSource = audioObject.gameObject.GetComponent<AudioSource>();

        audioSource.spatialBlend = 1f;

        audioSource.clip = audioData.clip;
        audioSource.loop = isLoop;
        audioSource.volume = audioData.volume * SettingData.Instance.effectVolume;
        audioSource.maxDistance = audioData.range;
        audioSource.minDistance = audioData.range / 2;
        audioSource.spread = audioData.spread;
        if (pitch == 0f)
        {
            audioSource.pitch = audioData.pitch;
        }
        else
        {
            audioSource.pitch = pitch;
        }

        audioObject.endWithSoundOver = true;
        audioObject.init();
        audioObject.Startup();
    }

    /// <summary>
    /// Shared pooled path for most wrappers. Unlike sound3DPopPoolSpawn it has no distance cutoff,
    /// and it picks 2D or 3D from the position.
    /// </summary>
    public static void soundPopPoolSpawn(string name, Vector3 pos, float pitch, bool isLoop = false)
    {
        // 게임 시작 0.5초간 발생하는 알수없는 버그를 회피하기 위해
        if (Time.time - sceneStartTime < 0.5f)
        {
            return;
        }


        if (SettingData.Instance == null)
        {
            return;
        }

        if (SettingData.Instance.effectVolume == 0f)
        {
            return;
        }
    
        DCAudioData audioData = AudioProvider.Instance.GetAudioData(name);
        if (audioData == null)
        {
            return;
        }

        if (AudioProvider.Instance.GetSoundIsAvailable(audioData) == false)
        {
            return;
        }

        DCAudioControlPoolSpawner audioObject;
        string poolName = (audioData.useDontDestoryPool == true) ? "audioLong" : "audio";
        if (PoolManager.Pools.ContainsKey(poolName) == false)
        {
            PoolManager.Pools.Create(poolName);
            audioObject = PoolManager.Pools[poolName].Spawn(Resources.Load<GameObject>("audioPrefab"), pos, Quaternion.identity).GetComponent<DCAudioControlPoolSpawner>();
        }
        else
        {
            audioObject = PoolManager.Pools[poolName].Spawn(Resources.Load<GameObject>("audioPrefab"), pos, Quaternion.identity).GetComponent<DCAudioControlPoolSpawner>();
        }

        AudioSource audioSource = audioObject.gameObject.GetComponent<AudioSource>();

        audioSource.clip = audioData.clip;
        audioSource.loop = isLoop;
        audioSource.volume = audioData.volume * SettingData.Instance.effectVolume;

        // Vector3.zero is read as a request for non-spatial playback, so a sound placed exactly at
        // the world origin plays as 2D.
        if (pos == Vector3.zero)
            audioSource.spatialBlend = 0f;
        else
            audioSource.spatialBlend = 1f;

        audioSource.maxDistance = audioData.range;
        audioSource.minDistance = audioData.range / 2;
        audioSource.spread = audioData.spread;
        if (pitch == 0f)
        {
            audioSource.pitch = audioData.pitch;
        }
        else
        {
            audioSource.pitch = pitch;
        }

        audioObject.endWithSoundOver = true;
        audioObject.init();
        audioObject.Startup();
    }

    /// <summary>
    /// Same as soundPopPoolSpawn, but it returns the spawned GameObject, or null whenever a guard
    /// stops playback, so callers must handle null.
    /// </summary>
    public static GameObject SoundPopPoolSpawn(string name, Vector3 pos, float pitch, bool isLoop = false)
    {
        // 게임 시작 0.5초간 발생하는 알수없는 버그를 회피하기 위해
        if (Time.time - sceneStartTime < 0.5f)
        {
            return null;
        }

        if (SettingData.Instance == null)
        {
            return null;
        }

        if (SettingData.Instance.effectVolume == 0f)
        {
            return null;
        }
  
        DCAudioData audioData = AudioProvider.Instance.GetAudioData(name);
        if (audioData == null)
        {
            return null;
        }

        if (AudioProvider.Instance.GetSoundIsAvailable(audioData) == false)
        {
            return null;
        }

        DCAudioControlPoolSpawner audioObject;
        string poolName = (audioData.useDontDestoryPool == true) ? "audioLong" : "audio";
        if (PoolManager.Pools.ContainsKey(poolName) == false)
        {
            PoolManager.Pools.Create(poolName);
            audioObject = PoolManager.Pools[poolName].Spawn(Resources.Load<GameObject>("audioPrefab"), pos, Quaternion.identity).GetComponent<DCAudioControlPoolSpawner>();
        }
        else
        {
            audioObject = PoolManager.Pools[poolName].Spawn(Resources.Load<GameObject>("audioPrefab"), pos, Quaternion.identity).GetComponent<DCAudioControlPoolSpawner>();
        }

        AudioSource audioSource = audioObject.gameObject.GetComponent<AudioSource>();

        audioSource.clip = audioData.clip;
        audioSource.loop = isLoop;
        audioSource.volume = audioData.volume * SettingData.Instance.effectVolume;
        audioSource.maxDistance = audioData.range;
        audioSource.minDistance = audioData.range / 2;
        audioSource.spread = audioData.spread;
        if (pos == Vector3.zero)
            audioSource.spatialBlend = 0f;
        else
            audioSource.spatialBlend = 1f;

        if (pitch == 0f)
        {
            audioSource.pitch = audioData.pitch;
        }
        else
        {
            audioSource.pitch = pitch;
        }

        audioObject.endWithSoundOver = true;
        audioObject.init();
        audioObject.Startup();

        return audioObject.gameObject;
    }

    public static void soundPopAtOrigin(string name, bool isLoop = false)
    {
        DCUtility.soundPopPoolSpawn(name, Vector3.zero, 0, isLoop);
    }

    public static GameObject SoundPopAtOrigin(string name, bool isLoop = false)
    {
        return SoundPopPoolSpawn(name, Vector3.zero, 0, isLoop);
    }

    public static void soundPopAtOrigin(string name, float pitch, bool isLoop = false)
    {
        DCUtility.soundPopPoolSpawn(name, Vector3.zero, pitch, isLoop);
    }

    /// <summary>
    /// Keeps the clip's pitch, and a zero pos still yields 2D playback through soundPopPoolSpawn.
    /// </summary>
    public static void soundPop(string name, Vector3 pos, bool isLoop = false)
    {
        DCUtility.soundPopPoolSpawn(name, pos, 0f, isLoop);
    }

    public static void sound3DPop(string name, Vector3 pos, float pitch, bool isLoop = false)
    {
        DCUtility.sound3DPopPoolSpawn(name, pos, pitch, isLoop);
    }

    /// <summary>
    /// Not pooled, like soundPopVolume; it has no extra volume factor but does take the pitch
    /// override, and the object survives scene loads.
    /// </summary>
    public static void soundPop(string name, Vector3 pos, float pitch, bool isLoop = false)
    {
        // 게임 시작 0.5초간 발생하는 알수없는 버그를 회피하기 위해
        if (Time.time - sceneStartTime < 0.5f)
        {
            return;
        }

        if (SettingData.Instance.effectVolume == 0f)
        {
            return;
        }

        DCAudioData audioData = AudioProvider.Instance.GetAudioData(name);
        if (audioData == null)
        {
            return;
        }

        GameObject audioObject = new GameObject("audio-" + name);
        audioObject.transform.position = pos;
        AudioSource audioSource = audioObject.AddComponent<AudioSource>();
        DCAudioControl audioControl = audioObject.AddComponent<DCAudioControl>();

        GameObject.DontDestroyOnLoad(audioObject);

        audioSource.clip = audioData.clip;
        audioSource.loop = isLoop;
        audioSource.volume = audioData.volume * SettingData.Instance.effectVolume;
        audioSource.maxDistance = audioData.range;
        audioSource.minDistance = audioData.range / 2;
        audioSource.spread = audioData.spread;
        if (pitch == 0f)
        {
            audioSource.pitch = audioData.pitch;
        }
        else
        {
            audioSource.pitch = pitch;
        }

        audioControl.endWithSoundOver = true;
        audioControl.init();
        audioControl.Startup();
    }

    public static Transform camTrans = null;

    /// <summary>
    /// Only stops playback; the AudioSource and the object remain.
    /// </summary>
    public static void removeSound(GameObject obj)
    {
        if (obj.GetComponent<AudioSource>() != null)
        {
            obj.GetComponent<AudioSource>().Stop();
        }
    }

    public static void soundPop(GameObject obj, string name, bool isLoop = false)
    {
        soundPop(obj, name, false, isLoop);
	}

    /// <summary>
    /// Unlike the name-based overloads, this skips the startup half-second guard. It plays on obj's
    /// own AudioSource, adding one if absent, and leaves playback to AudioProvider.PlayAudioSource.
    /// </summary>
    public static void soundPop(GameObject obj, string name, bool playMode, bool loopMode)
    {
        if (SettingData.Instance == null)
        {
            return;
        }

        if (SettingData.Instance.effectVolume == 0f)
        {
            return;
        }
 
        if (obj.GetComponent<AudioSource>() == null)
        {
            obj.AddComponent<AudioSource>();
        }

        obj.GetComponent<AudioSource>().playOnAwake = playMode;
        obj.GetComponent<AudioSource>().loop = loopMode;
        AudioProvider.Instance.PlayAudioSource(obj.GetComponent<AudioSource>(), name);
    }
}
