// Stand-in for PoolManager's (PathologicalGames) PoolManager and SpawnPoolsDict: the static
// PoolManager.Pools of named SpawnPools. The indexer creates a pool that does not exist yet (as
// Create does); a pool whose object was destroyed (e.g. by a scene load) counts as gone, and an
// engine reset forgets them all.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        static PoolManager()
        {
            StandIn.Engine.OnReset += Pools.Clear;
        }
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (pools.TryGetValue(key, out pool) && pool != null) return pool;
                return Create(key);
            }
            set
            {
                pools[key] = value;
            }
        }

        public bool ContainsKey(string poolName)
        {
            SpawnPool pool;
            return pools.TryGetValue(poolName, out pool) && pool != null;
        }

        /// <summary>Makes a GameObject "<name>Pool" holding the new SpawnPool.</summary>
        public SpawnPool Create(string poolName)
        {
            var go = new GameObject(poolName + "Pool");
            var pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        internal void Clear()
        {
            pools.Clear();
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool current;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out current) && ReferenceEquals(current, pool))
            {
                pools.Remove(pool.poolName);
            }
        }
    }
}
