using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Tutorial and tip progress flags of this device, kept in PlayerPrefs apart from the save game
/// (UserData.GetFlag is the save game's own store). A flag never set reads 0.
/// </summary>
public class FlagData
{
    [Serializable]
    public class FlagListEntity
    {
        public string key;
        public int value;

        public FlagListEntity(string key, int value)
        {
            this.key = key;
            this.value = value;
        }
    }

    private const string prefsKey = "flagData";

    private static List<FlagListEntity> flags;

    /// <summary>
    /// Reads the flags from PlayerPrefs ("key=value;key=value") and returns the live list.
    /// </summary>
    public static List<FlagListEntity> LoadFlag()
    {
        flags = new List<FlagListEntity>();
        string saved = PlayerPrefs.HasKey(prefsKey) ? PlayerPrefs.GetString(prefsKey) : string.Empty;
        if (!string.IsNullOrEmpty(saved))
        {
            string[] pairs = saved.Split(';');
            for (int i = 0; i < pairs.Length; i++)
            {
                int sep = pairs[i].LastIndexOf('=');
                int val;
                if (sep > 0 && int.TryParse(pairs[i].Substring(sep + 1), out val))
                {
                    flags.Add(new FlagListEntity(pairs[i].Substring(0, sep), val));
                }
            }
        }
        return flags;
    }

    public static int GetFlag(string key)
    {
        if (flags == null)
            LoadFlag();
        for (int i = 0; i < flags.Count; i++)
        {
            if (flags[i].key == key)
                return flags[i].value;
        }
        return 0;
    }

    /// <summary>
    /// Sets the flag, writes all flags to PlayerPrefs and raises DataClass.OnFlagDataChange.
    /// </summary>
    public static void SetFlag(string key, int value)
    {
        if (flags == null)
            LoadFlag();
        FlagListEntity entity = flags.Find(f => f.key == key);
        if (entity == null)
            flags.Add(new FlagListEntity(key, value));
        else
            entity.value = value;

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < flags.Count; i++)
        {
            if (i > 0)
                sb.Append(';');
            sb.Append(flags[i].key).Append('=').Append(flags[i].value);
        }
        PlayerPrefs.SetString(prefsKey, sb.ToString());
        PlayerPrefs.Save();

        if (DataClass.Instance != null)
            DataClass.Instance.OnFlagDataChange.doAction(key, value);
    }
}
