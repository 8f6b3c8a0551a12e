using UnityEngine;

/// <summary>
/// Lives on a one-shot sound object. With endWithSoundOver the object is destroyed once its sound
/// is over; sounds play nothing here, so a sound that does not loop is over at the next frame,
/// and a looping one lasts until its object is removed.
/// </summary>
public class DCAudioControl : MonoBehaviour
{
    public bool endWithSoundOver = false;

    AudioSource _audioSource;
    bool _isPlaying;

    public void init()
    {
        _audioSource = GetComponent<AudioSource>();
        _isPlaying = false;
    }

    public void Startup()
    {
        _isPlaying = true;
    }

    void Update()
    {
        if (!_isPlaying || !endWithSoundOver)
        {
            return;
        }
        if (_audioSource == null || !_audioSource.loop)
        {
            _isPlaying = false;
            EndSound();
        }
    }

    protected virtual void EndSound()
    {
        Destroy(gameObject);
    }
}
