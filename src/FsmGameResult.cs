using UnityEngine;

/// <summary>
/// Steps of the battle result flow (level up, mine and blueprint discoveries). Exposes the most
/// recently enabled result FSM, so the result screens can send it CONTINUE; the last enable wins.
/// </summary>
public class FsmGameResult : MonoBehaviour
{
    public static PlayMakerFSM currentFsm;

    void OnEnable()
    {
        currentFsm = GetComponent<PlayMakerFSM>();
    }
}
