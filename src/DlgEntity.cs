using System;

/// <summary>
/// One line of a scene dialogue: who speaks (also the localisation key of the speaker's name) and
/// the localisation key of what is said.
/// </summary>
[Serializable]
public class DlgEntity
{
    public string speakerName;
    public string contents;

    public string GetContents()
    {
        return Localization.Get(contents);
    }
}
