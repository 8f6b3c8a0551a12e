/*
 * Waits for a delay, then despawns this object to a named pool; DelayedQuit starts the wait and
 * subclasses extend it.
 */
using System.Collections;
using UnityEngine;

public class DCDelayedDespawn : MonoBehaviour {
	public string poolName;
	public float delayTime;

	public virtual void DelayedQuit(string poolName, float time = -1) {
		Quit(poolName, time);
	}

	void Quit(string poolName, float time) {
		if (!gameObject.activeSelf) {
			return;
		}
		// An empty name or a negative time keeps the stored field, so the default of -1 reuses
		// delayTime.
		if (!string.IsNullOrEmpty(poolName)) {
			this.poolName = poolName;
		}
		if (time>=0) {
			delayTime = time;
		}
		StartCoroutine(QuitDelayed());
	}
	
	IEnumerator QuitDelayed() {
		yield return new WaitForSeconds(delayTime);
		PoolManagerUtility.Despawn(poolName, transform);
	}
}
