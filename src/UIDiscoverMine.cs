/*
 * Its button sends CONTINUE to the current game-result state machine.
 */
using UnityEngine;

public class UIDiscoverMine : MonoBehaviour 
{
    public void ButtonAct_Next()
    {
        FsmGameResult.currentFsm.SendEvent("CONTINUE");
    }
}
