// Stand-in for UnityEngine's AudioSource and AudioListener: they keep the settings the game writes and
// play nothing; isPlaying follows Play/Stop (and ends after a clip's length for non-looping sources).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float spread;
        public float spatialBlend;

        bool playing;
        float endTime = float.PositiveInfinity;

        /// <summary>True between Play and Stop; a non-looping clip of known length ends by itself.</summary>
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && Time.time >= endTime) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            playing = true;
            float len = clip != null ? clip.length : 0f;
            endTime = len > 0f ? Time.time + len / Mathf.Max(Mathf.Abs(pitch), 0.01f) : float.PositiveInfinity;
        }

        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
    }
}
