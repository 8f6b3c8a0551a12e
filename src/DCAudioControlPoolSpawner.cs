using PathologicalGames;
using UnityEngine;

/// <summary>
/// DCAudioControl for the pooled "audioPrefab": when the sound is over the object goes back to the
/// pool it came from ("audio" or "audioLong") instead of being destroyed.
/// </summary>
public class DCAudioControlPoolSpawner : MonoBehaviour
{
    static readonly string[] poolNames = { "audio", "audioLong" };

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
            Despawn();
        }
    }

    void Despawn()
    {
        for (int i = 0; i < poolNames.Length; i++)
        {
            if (PoolManager.Pools.ContainsKey(poolNames[i]) && PoolManager.Pools[poolNames[i]].IsSpawned(transform))
            {
                PoolManager.Pools[poolNames[i]].Despawn(transform);
                return;
            }
        }
        gameObject.SetActive(false);
    }
}
