// Stand-in for PoolManager's (PathologicalGames) SpawnPool: Spawn clones the prefab (or reuses a
// despawned instance of it; prefabs are told apart by name, as PoolManager does), places it (world
// position/rotation when given, else the prefab's local pose), parents it (to the given parent,
// else to the pool's own object) and activates it so OnEnable runs; Despawn deactivates it and
// keeps it for reuse; IsSpawned answers for instances this pool handed out. Spawn by name uses a
// prefab this pool has spawned before, else Resources.Load<GameObject>(name). The pool leaves
// PoolManager.Pools when its object is destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName;

        // Instances by reference (a destroyed object must not match another one); prefabs by name.
        HashSet<Transform> spawned;
        Dictionary<string, List<Transform>> despawned;
        Dictionary<Transform, string> prefabOf;
        Dictionary<string, GameObject> prefabsByName;
        int instanceCount;

        void Init()
        {
            if (spawned != null) return;
            spawned = new HashSet<Transform>(ReferenceEqualityComparer.Instance);
            despawned = new Dictionary<string, List<Transform>>();
            prefabOf = new Dictionary<Transform, string>(ReferenceEqualityComparer.Instance);
            prefabsByName = new Dictionary<string, GameObject>();
        }

        public Transform Spawn(GameObject prefab)
        {
            return DoSpawn(prefab, null, false, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(GameObject prefab, Transform parent)
        {
            return DoSpawn(prefab, parent, false, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            return DoSpawn(prefab, null, true, pos, rot);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            return DoSpawn(prefab, parent, true, pos, rot);
        }

        public Transform Spawn(string prefabName)
        {
            return DoSpawn(FindPrefab(prefabName), null, false, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            return DoSpawn(FindPrefab(prefabName), parent, false, Vector3.zero, Quaternion.identity);
        }

        public bool IsSpawned(Transform instance)
        {
            Init();
            return instance != null && spawned.Contains(instance);
        }

        public void Despawn(Transform instance)
        {
            DoDespawn(instance, null);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            DoDespawn(instance, parent);
        }

        GameObject FindPrefab(string prefabName)
        {
            Init();
            GameObject prefab;
            if (prefabName != null && prefabsByName.TryGetValue(prefabName, out prefab) && prefab != null) return prefab;
            prefab = prefabName == null ? null : Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'");
                return null;
            }
            prefabsByName[prefabName] = prefab;
            return prefab;
        }

        Transform DoSpawn(GameObject prefab, Transform parent, bool hasPose, Vector3 pos, Quaternion rot)
        {
            Init();
            if (prefab == null) return null;
            if (!prefabsByName.ContainsKey(prefab.name)) prefabsByName[prefab.name] = prefab;

            Transform inst = null;
            List<Transform> free;
            if (despawned.TryGetValue(prefab.name, out free))
            {
                while (free.Count > 0 && inst == null)
                {
                    inst = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    if (inst == null) prefabOf.Remove(inst);
                }
            }
            var pt = prefab.transform;
            Transform newParent = parent != null ? parent : transform;
            if (inst == null)
            {
                // A fresh clone is made in place, so its Awake/OnEnable see where it stands.
                GameObject go = hasPose
                    ? Object.Instantiate(prefab, pos, rot, newParent)
                    : Object.Instantiate(prefab, newParent, false);
                instanceCount++;
                go.name = prefab.name + instanceCount.ToString("000");
                inst = go.transform;
                prefabOf[inst] = prefab.name;
            }
            else
            {
                inst.SetParent(newParent, false);
                if (hasPose)
                {
                    inst.position = pos;
                    inst.rotation = rot;
                }
                else
                {
                    inst.localPosition = pt.localPosition;
                    inst.localRotation = pt.localRotation;
                }
                inst.localScale = pt.localScale;
            }
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        void DoDespawn(Transform instance, Transform parent)
        {
            Init();
            if (instance == null || !spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
                return;
            }
            string prefab;
            if (prefabOf.TryGetValue(instance, out prefab))
            {
                List<Transform> free;
                if (!despawned.TryGetValue(prefab, out free))
                {
                    free = new List<Transform>();
                    despawned[prefab] = free;
                }
                free.Add(instance);
            }
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : transform, false);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }
    }
}
