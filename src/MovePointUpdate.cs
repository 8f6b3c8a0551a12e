using UnityEngine;

/// <summary>
/// The marker of the point the player fleet moves to (the "movePoint" prefab that
/// BattleShipController places). Its object and transform are kept in statics so the minimap can
/// show the marker while it is active; BattleShipController calls Update after moving it.
/// </summary>
public class MovePointUpdate : MonoBehaviour
{
    public static MovePointUpdate Instance;
    public static GameObject movePointObj;
    public static Transform movePointTrans;

    void Awake()
    {
        Instance = this;
        Update();
    }

    /// <summary>
    /// Registers this marker as the current one.
    /// </summary>
    public void Update()
    {
        Instance = this;
        movePointObj = gameObject;
        movePointTrans = transform;
    }

    void OnDestroy()
    {
        if (Instance != this)
            return;
        Instance = null;
        movePointObj = null;
        movePointTrans = null;
    }
}
