using UnityEngine;

/// <summary>
/// Added by AIManager to every AI fleet. A few times a second it looks ahead of the fleet and
/// reports in isCrash: 2 when the way ahead leaves the battlefield (the fleet turns back toward
/// its base area), 1 when an obstacle on the Block layer is ahead (the fleet turns away), 0 when
/// the way is clear. isCrash only tells its listeners about a change, so a report that stays the
/// same is told again after repeatTime.
/// </summary>
public class Sensor : MonoBehaviour
{
    public DCInt isCrash = new DCInt();

    /// <summary>
    /// How far ahead of the fleet the sensor looks, in world units.
    /// </summary>
    public float lookAhead = 300f;
    public float checkInterval = 0.25f;
    public float repeatTime = 2f;

    private Transform myTf;
    private int blockMask;
    private float nextCheckTime;
    private float reportTime;

    void Awake()
    {
        myTf = transform;
        blockMask = LayerMask.GetMask("Block");
    }

    void Update()
    {
        if (GameData.isStopAI || GameData.currentBattleState != GameData.BattleState.play)
            return;
        if (Time.time < nextCheckTime)
            return;
        nextCheckTime = Time.time + checkInterval;

        int state = Look();
        if (state != isCrash.Val)
        {
            reportTime = Time.time;
            isCrash.Val = state;
        }
        else if (state != 0 && Time.time - reportTime >= repeatTime)
        {
            // Passing through 0 makes the unchanged report reach the listeners again.
            reportTime = Time.time;
            isCrash.Val = 0;
            isCrash.Val = state;
        }
    }

    int Look()
    {
        // The battlefield boundary is only known once the area has started checking ships.
        CosmicRuler ruler = CosmicRuler.Instance;
        if (ruler != null && ruler.bfArea != null && ruler.bfArea.isCheckShip
            && ruler.CheckOutLine(myTf.position + myTf.forward * lookAhead))
            return 2;

        RaycastHit hit;
        if (Physics.Raycast(myTf.position, myTf.forward, out hit, lookAhead, blockMask))
            return 1;

        return 0;
    }
}
