using PathologicalGames;
using UnityEngine;

/// <summary>
/// DCAudioControl for the pooled "audioPrefab": when the sound is over the object goes back to the
/// pool it came from ("audio" or "audioLong") instead of being destroyed.
/// </summary>
public class DCAudioControlPoolSpawner : DCAudioControl
{
    static readonly string[] poolNames = { "audio", "audioLong" };

    protected override void EndSound()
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
