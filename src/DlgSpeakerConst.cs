using UnityEngine;

/// <summary>
/// Colours of a dialogue speaker. The id is the speaker name, which is also its localization key.
/// </summary>
[System.Serializable]
public class DlgSpeakerConst : ConstData<DlgSpeakerConst>
{
    public Color speakerNameColor;
    public Color dlgColor;

    /// <summary>
    /// The speaker's entry, or null when the speaker is not in the table.
    /// </summary>
    public static DlgSpeakerConst Get(string speakerName)
    {
        DlgSpeakerConst speaker;
        if (string.IsNullOrEmpty(speakerName) || dict == null || !dict.TryGetValue(speakerName, out speaker))
            return null;
        return speaker;
    }
}
