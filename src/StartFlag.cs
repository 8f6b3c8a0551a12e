using UnityEngine;

/// <summary>
/// Sits in the first scene. Its Awake marks the game as started from there (isStart), which the
/// persistent singletons check before they keep themselves alive. _isSceneLoad is set by whoever
/// loads a scene, true until the load has finished; the back key is ignored meanwhile.
/// </summary>
public class StartFlag : MonoBehaviour
{
    public static bool isStart = false;
    public static bool _isSceneLoad = false;

    void Awake()
    {
        isStart = true;
        // The first scene has finished loading once its objects wake up.
        _isSceneLoad = false;
    }
}
