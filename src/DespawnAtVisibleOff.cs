/*
 * Despawns the object once its renderer, after having been seen, stays unseen for despawnDelay
 * seconds. Stage 0 waits for a first sighting, 1 means visible, and 2 means hidden since
 * lastInvisibleTime; isStart stops the checks after the despawn.
 */
using UnityEngine;

public class DespawnAtVisibleOff : MonoBehaviour {

    public Renderer render;
    public float despawnDelay;
    public string poolName;
    public bool isDebug;

    private int stage = 0;
    private bool isStart;
    private float lastInvisibleTime;

    private void OnEnable() {
        stage = 0;
        isStart = true;
        lastInvisibleTime = 0;
    }

    void Update () {
        if (!isStart) return;
        if (stage == 0) {
            if (render.isVisible) {
                stage = 1;
            }
        }
        if (stage == 1) {
            if (!render.isVisible) {
                lastInvisibleTime = Time.time;
                stage = 2;
            }
        }
        // With a delay of 2 and the renderer hidden at time 5, the despawn happens in the first
        // frame at or after 7, unless the renderer is seen again first.
        if (stage == 2) {
            if (render.isVisible) {
                stage = 1;
            }
            else if (Time.time >= (lastInvisibleTime + despawnDelay)) {
                isStart = false;
                PoolManagerUtility.Despawn(poolName, transform);
            }
        }
	}
}
