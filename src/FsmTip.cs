/*
 * Publishes the PlayMaker machine of the most recently enabled tip object.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class FsmTip : MonoBehaviour
{
    public static PlayMakerFSM currentFsm;

    void OnEnable()
    {
        currentFsm = GetComponent<PlayMakerFSM>();
    }

}
