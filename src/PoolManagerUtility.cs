/*
 * Wraps pool spawning and despawning so that callers can pass a pool name without checking the
 * pool first. Despawn falls back to deactivating objects the pool does not own, DelayedDespawn
 * hands off to a DCDelayedDespawn component when there is one, and the Spawn overloads create a
 * missing pool before spawning.
 */
using UnityEngine;
using PathologicalGames;

public class PoolManagerUtility : MonoBehaviour {

    public static Transform camTrans;

    public static void Despawn(string poolName ,Transform obj, bool dontTriggerNoSpawned = false) {
        if (obj == null) return;
        // When the pool is missing or did not spawn the object, the object is only deactivated,
        // and when dontTriggerNoSpawned is true nothing happens at all.
        if (PoolManager.Pools.ContainsKey(poolName) && PoolManager.Pools[poolName].IsSpawned(obj)) {
            PoolManager.Pools[poolName].Despawn(obj);
        }
        else if (!dontTriggerNoSpawned && obj.gameObject.activeSelf) {
            obj.gameObject.SetActive(false);
        }
    }


    public static void DespawnToParent(string poolName, Transform obj, Transform parent, bool dontTriggerNoSpawned = false) {
        if (obj == null) return;
        if (PoolManager.Pools.ContainsKey(poolName) && PoolManager.Pools[poolName].IsSpawned(obj)) {
            PoolManager.Pools[poolName].Despawn(obj, parent);
        }
        else if (!dontTriggerNoSpawned && obj.gameObject.activeSelf) {
            obj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Without a DCDelayedDespawn component, the object is despawned at once and time is ignored.
    /// </summary>
    public static void DelayedDespawn(string poolName, Transform obj, float time) {
        DCDelayedDespawn delayed = obj.GetComponent<DCDelayedDespawn>();
        if (delayed != null) {
            delayed.DelayedQuit(poolName,time);
        }
        else {
            Despawn(poolName, obj);
        }
    }

    public static Transform Spawn(string poolName, GameObject prefab, string parentTag ) {
        // A tagged object must exist, since its transform is read directly.
        return Spawn(poolName,prefab, GameObject.FindGameObjectWithTag(parentTag).transform);
    }

    public static Transform Spawn(string poolName, GameObject prefab, Transform parentObj = null) {
        if (prefab == null) {
            return null;
        }
        if (!PoolManager.Pools.ContainsKey(poolName)) {
            PoolManager.Pools.Create(poolName);
        }
        if (parentObj == null) {
            return PoolManager.Pools[poolName].Spawn(prefab);
        }
        return PoolManager.Pools[poolName].Spawn(prefab, parentObj);
    }

    public static Transform Spawn(string poolName, GameObject prefab, Vector3 pos, Quaternion rot, Transform parentObj = null, bool ignoreDistanceOption = false) {
        if (prefab == null) {
            return null;
        }
        // Only the "fx" pool is range-checked: an effect more than 1000 units from the player
        // fleet is not spawned and null is returned. For example, 1200 units gives 1,440,000,
        // which exceeds 1,000,000.
        if (poolName == "fx" && GameData.playerFleet != null && !ignoreDistanceOption) {
            if ((GameData.playerFleet.position - pos).sqrMagnitude > 1000 * 1000) {
                return null;
            }
        }
        if (!PoolManager.Pools.ContainsKey(poolName)) {
            PoolManager.Pools.Create(poolName);
        }
        if (parentObj == null) {
            return PoolManager.Pools[poolName].Spawn(prefab, pos, rot);
        }
        return PoolManager.Pools[poolName].Spawn(prefab, pos, rot, parentObj);
    }
}
