/*
 * On enable, shows the start objects and hides the end ones; when the delayed despawn begins it
 * swaps them, then runs the inherited timer.
 */
using UnityEngine;

public class DCSetActiveDelayedDespawn : DCDelayedDespawn {
    public GameObject[] startObject;
    public GameObject[] endObject;

    private void OnEnable() {
        foreach (GameObject obj in startObject) {
            obj.SetActive(true);
        }
        foreach (GameObject obj in endObject) {
            obj.SetActive(false);
        }
    }

    public override void DelayedQuit(string poolName, float time) {
        foreach (GameObject obj in startObject) {
            obj.SetActive(false);
        }
        foreach (GameObject obj in endObject) {
            obj.SetActive(true);
        }
        base.DelayedQuit(poolName,time);
    }
}
