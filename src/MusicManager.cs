using UnityEngine;

/// <summary>
/// The background music: play switches to a new track (fading the old one out and the new one in
/// over the given seconds), setVolume sets the music volume, scaled by masterVolume. Sounds play
/// nothing here; the playing track and the volumes are kept.
/// </summary>
public static class MusicManager
{
    /// <summary>
    /// Volume of the current music state (set by the FSM), multiplied into every volume.
    /// </summary>
    public static float masterVolume = 1f;

    static AudioClip currentClip;
    static float volume = 1f;

    /// <summary>
    /// Switches to newClip; the same track already playing goes on undisturbed, and null stops
    /// the music.
    /// </summary>
    public static void play(AudioClip newClip, float fadeOut, float fadeIn)
    {
        if (newClip == currentClip)
        {
            return;
        }
        currentClip = newClip;
    }

    public static void setVolume(float newVolume, float fadeTime)
    {
        volume = Mathf.Clamp01(newVolume);
    }
}
