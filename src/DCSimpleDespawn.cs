/*
 * Despawns this object to a named pool destroyTime seconds after each enable, measured in scaled
 * or real time, and optionally whenever the object is disabled. isDespawned blocks a second
 * despawn until the next enable.
 */
using UnityEngine;
using PathologicalGames;

[AddComponentMenu("ValtaLix/anim/simple Despawn")]
public class DCSimpleDespawn : MonoBehaviour {
	public float destroyTime = 0;

	public string poolName;
    public bool disableToDespawn;
    public bool isRealTime;

    [HideInInspector]
    public bool isDespawned;
    [HideInInspector]
    public float disableTime;
    
    public void Quit() {
		if (isDespawned) return;
        if (!PoolManager.Pools.ContainsKey(poolName)) {
            return;
        }
        if (PoolManager.Pools[poolName].IsSpawned(transform)) {
            // Set before despawning so that an OnDisable raised by the despawn does not despawn
            // again.
            isDespawned = true;
            PoolManager.Pools[poolName].Despawn(transform);
        }
    }

	public void OnEnable() {
		isDespawned = false;
		// With destroyTime 3 and an enable at Time.time 10, disableTime is 13 and the object is
		// despawned in the first frame after 13; 0 turns the timer off.
		if (destroyTime!=0) {
            if (isRealTime) {
                disableTime = Time.realtimeSinceStartup + destroyTime;
            }
            else {
                disableTime = Time.time + destroyTime;
            }
		}
		else {
			disableTime = 0;
		}
	}

    void OnDisable() {
        if (disableToDespawn && !isDespawned) {
            if (!PoolManager.Pools.ContainsKey(poolName)) {
                return;
            }
            if (PoolManager.Pools[poolName].IsSpawned(transform)) {
                isDespawned = true;
                PoolManager.Pools[poolName].Despawn(transform);
            }
        }
    }

	void Update() {
        if ((isRealTime && Time.realtimeSinceStartup > disableTime) || (!isRealTime && Time.time > disableTime)) {
			if (disableTime>0 && !isDespawned) {
				Quit();
			}
		}
	}
}
