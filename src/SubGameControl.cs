using UnityEngine;

/// <summary>
/// Controller of a sub-game flow, the counterpart of GameControl: PlayMaker's PMSubGameControl
/// calls its public methods by name on Instance. The last one to wake is Instance until it is
/// destroyed.
/// </summary>
public class SubGameControl : MonoBehaviour
{
    public static SubGameControl Instance;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
}
