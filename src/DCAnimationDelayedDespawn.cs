/*
 * Plays the end animation at once in place of the current one, then starts the inherited delayed
 * despawn.
 */
using UnityEngine;

public class DCAnimationDelayedDespawn : DCDelayedDespawn {
    public string endAnimationName;

    public override void DelayedQuit(string poolName, float time) {
        gameObject.GetComponent<Animation>().PlayQueued(endAnimationName, QueueMode.PlayNow);
        base.DelayedQuit(poolName, time);
    }
}
