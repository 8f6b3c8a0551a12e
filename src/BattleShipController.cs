/*
 * Drives the player fleet toward a move point using a small state machine held in moveLevel.
 * SetTarget places or reuses the marker object and enters level 2. Update then turns the hull in
 * yaw only and, depending on the heading error, switches to level 1 (turn in place) or level 3.
 * FixedUpdate adds forward thrust in levels 2 and 3 and ends the trip by hiding the marker. Engine
 * and tilt states are pushed to every ship of the SpaceFleetDataManager, and the shared
 * GameData.isBoost flag scales both turning and thrust.
 */
using UnityEngine;

public class BattleShipController : MonoBehaviour {

    Transform target;           // cameras followed target. ex) anchor
    GameObject moveTarget;

    Rigidbody myBody;
    Transform myTf;

    public float moveforce = 100.0f;
    public float boostMultiplier = 3.0f;
    public float angleforce = 50.0f;
    Vector3 angleVec;
    Vector3 moveVec;
    Quaternion m_TransformTargetRot;
    int engineMoveType = 0;
    int tiltType = 0;

    Transform lockonTF= null;

    SpaceFleetDataManager sfdManager;
    Quaternion rollRotation;

    bool isMove;
    int moveLevel = 0;          // 0 == 대기, 1 == 회전, 2 == E, 3 == D
    float betweenAngle;
    float progressTime;
    float betweenLength;

    // Use this for initialization
    void Start () {
        // The Rigidbody is created when missing. With gravity off, Y position frozen and X/Z
        // rotation frozen, the fleet stays on its plane and can only yaw, which the yaw-only
        // headings below rely on.
        myBody = GetComponent<Rigidbody>();
        if (myBody == null)
            myBody = gameObject.AddComponent<Rigidbody>();
        myBody.useGravity = false;
        myBody.drag = 1.0f;
        myBody.angularDrag = 1.0f;
        myBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

        myTf = GetComponent<Transform>();
        sfdManager = GetComponent<SpaceFleetDataManager>();

        // Publishes this transform as the player fleet in the shared GameData for other scripts to
        // read.
        GameData.playerFleet = myTf;

        //현재 카메라 앵커
        target = GameObject.FindGameObjectWithTag("Camera").transform.Find("anchor");
        // isMove gates only the thrust in FixedUpdate; turning in Update keeps running while it is
        // false.
        isMove = true;
    }

    // Update is called once per frame
    void Update()
    {
        // A null or hidden marker means there is no trip. OffMoveTarget hides the marker, so
        // arrival stops both update loops.
        if (moveTarget == null || !moveTarget.activeSelf)
            return;

        // Level 1 turns in place with no thrust, because FixedUpdate acts only on levels 2 and 3.
        // Once the heading error drops under 1 degree, the heading is snapped and level 3 begins.
        if (moveLevel == 1)
        {
            int lookEnum = LookAtTarget(Time.deltaTime, 1.0f, 40.0f);
            if (lookEnum == 2)
            {
                moveLevel = 3;
                TiltType(0);
            }
        }
        else if(moveLevel == 2)
        {
            // Between 1 and 40 degrees of error, the ship keeps turning while FixedUpdate keeps
            // thrusting. Above 40 it sets the engines to 0 and turns in place, tilting toward the
            // side GetDirRotation picks.
            int lookEnum = LookAtTarget(Time.deltaTime, 1.0f, 40.0f);
            if (lookEnum == 0)
            {
            }
            else if (lookEnum == 1)
            {
                moveLevel = 1;
                TiltType(GetDirRotation());
                BoostMoveType(0);
            }
            else
            {
                moveLevel = 3;
                TiltType(0);
            }
        }
    }

    void FixedUpdate()
    {
        if (!isMove || moveTarget == null || !moveTarget.activeSelf)
        {
            return;
        }

        if (moveLevel == 2) 
        {
            // ETypeMove reports true once the ship is within 20 units (squared distance under
            // 400), which hands control to the level 3 approach.
            if (ETypeMove(Time.deltaTime))
                moveLevel = 3;
        }
        else if (moveLevel == 3)
        {
            // DTypeMove returns 1 when the heading drifts over 1 degree, sending the ship back to
            // level 2 to re-aim, and returns 2 on arrival.
            int isArrive = DTypeMove(Time.deltaTime, 1.0f);
            if (isArrive == 1)
            {
                moveLevel = 2;
            }
            else if (isArrive == 2)
            {
                //도착
                OffMoveTarget();
                BoostMoveType(0);
            }
        }
    }

    /// <summary>
    /// Hides the reusable marker and returns to level 0 without destroying it, so SetTarget or
    /// SetMovePoint can show it again.
    /// </summary>
    public void OffMoveTarget()
    {
        if (moveTarget == null)
            return;

        moveTarget.SetActive(false);
        moveLevel = 0;
    }

    void OnDisable()
    {
        // Leaves no active marker or pending trip behind when the controller is disabled.
        OffMoveTarget();
    }

    //회전??
    int LookAtTarget(float delta, float minAngle, float maxAngle)
    {
        // Returns 2 when the heading error measured before this step is under minAngle, and snaps
        // the heading; returns 1 when the error is over maxAngle; otherwise returns 0. The target
        // heading is yaw only, because pitch and roll are zeroed on the next line.
        rollRotation = Quaternion.LookRotation(moveTarget.transform.position - myTf.position, Vector3.up);
        rollRotation.eulerAngles = new Vector3(0, rollRotation.eulerAngles.y, 0);
        betweenAngle = Quaternion.Angle(rollRotation, myTf.rotation);

        // progressTime is the seconds left at angleforce degrees per second, so delta /
        // progressTime makes Slerp turn a fixed delta * angleforce degrees per frame. For example,
        // 90 degrees off with angleforce 50 gives 1.8 s, and a 0.02 s step turns 1 degree; boost
        // multiplies the rate. At zero error the ratio is infinite and Slerp clamps it to 1.
        progressTime = betweenAngle / (angleforce * (GameData.isBoost ? boostMultiplier : 1.0f));

        myTf.rotation = Quaternion.Slerp(myTf.rotation, rollRotation, delta / progressTime);

        if (betweenAngle < minAngle)        //Min Angle이내 도달시
        {
            myTf.rotation = rollRotation;
            return 2;
        }
        else if(betweenAngle > maxAngle)     //Max Angle 이상일 시 회전
        {
            return 1;
        }
        return 0;
    }

    //회전 도달값 고지 X
    void LookAtBTarget(float delta)
    {
        rollRotation = Quaternion.LookRotation(moveTarget.transform.position - myTf.position, Vector3.up);
        rollRotation.eulerAngles = new Vector3(0, rollRotation.eulerAngles.y, 0);

        myTf.rotation = Quaternion.Slerp(myTf.rotation, rollRotation, delta * angleforce);
    }

    //Controller형식
    void BTypeMove()
    {
        //전후진
        moveVec = myTf.forward * GameData.verticalAxis.Val * moveforce;
        angleVec = new Vector3(0, GameData.horizontalAxis.Val, 0) * angleforce;

        myBody.AddForce(moveVec * (GameData.isBoost ? boostMultiplier : 1.0f));
        myBody.AddTorque(angleVec);
    }

    //CamAngle형식
    void CTypeMove(float delta)
    {
        float verticalAbs = Mathf.Sqrt(GameData.verticalAxis.Val * GameData.verticalAxis.Val + GameData.horizontalAxis.Val * GameData.horizontalAxis.Val);

        moveVec = myTf.forward * verticalAbs * moveforce;

        myBody.AddForce(moveVec * (GameData.isBoost ? boostMultiplier : 1.0f));

        if (verticalAbs > 0)
        {
            float ANGLE = Mathf.Atan2(GameData.verticalAxis.Val, GameData.horizontalAxis.Val) * Mathf.Rad2Deg - 90;

            m_TransformTargetRot = Quaternion.Euler(0, target.localEulerAngles.y - ANGLE, 0);
            
            myTf.localRotation = Quaternion.Slerp(myTf.localRotation, m_TransformTargetRot, angleforce * delta);

            if (Calcu180Angle(m_TransformTargetRot.eulerAngles.y - myTf.localEulerAngles.y) > 10)
            {
                TiltType(-1);
            }
            else if (Calcu180Angle(m_TransformTargetRot.eulerAngles.y - myTf.localEulerAngles.y) < -10)
            {
                TiltType(1);
            }
            else
            {
                TiltType(0);
            }
            
            BoostMoveType(GameData.isBoost ? 2 : 1);
        }
        else
        {
            TiltType(0);
            BoostMoveType(0);
        }
    }

    /// <summary>
    /// Thrusts forward on each physics step and classifies progress by squared distance. Arrival is
    /// within 10 units (under 100), or within 20 units (under 400) when the heading is off by more
    /// than 1 degree, so a near pass that would need another turn also counts as arrival. Otherwise
    /// it returns 1 when the heading error exceeds maxAngle.
    /// </summary>
    int DTypeMove(float delta, float maxAngle = 1.0f)
    {
        myBody.AddForce(myTf.forward * moveforce * (GameData.isBoost ? boostMultiplier : 1.0f));

        betweenLength = Vector3.SqrMagnitude(moveTarget.transform.position - myTf.position);
        rollRotation = Quaternion.LookRotation(moveTarget.transform.position - myTf.position, Vector3.up);
        rollRotation.eulerAngles = new Vector3(0, rollRotation.eulerAngles.y, 0);
        betweenAngle = Quaternion.Angle(rollRotation, myTf.rotation);

        // Engines are set to boost (2) or normal thrust (1) on every step; BoostMoveType skips
        // repeated values.
        BoostMoveType(GameData.isBoost ? 2 : 1);
        if (betweenLength < 100 || (betweenLength < 400 && betweenAngle > 1))
        {
            //도착
            return 2;
        }

        else if(betweenAngle > maxAngle)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Thrusts along the current heading during level 2 and returns true once the squared distance
    /// is under 400 (20 units), with no heading check; Update handles aiming in the meantime.
    /// </summary>
    bool ETypeMove(float delta)
    {
        myBody.AddForce(myTf.forward * moveforce * (GameData.isBoost ? boostMultiplier : 1.0f));

        betweenLength = Vector3.SqrMagnitude(moveTarget.transform.position - myTf.position);

        BoostMoveType(GameData.isBoost ? 2 : 1);
        if (betweenLength < 400)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reuses the single marker instance, instancing the movePoint prefab only the first time. It
    /// then starts a trip at level 2 and presets the tilt toward the turn; moveTarget is placed
    /// before GetDirRotation reads it.
    /// </summary>
    public void SetTarget(Vector3 movePos)
    {
        if (moveTarget)
            moveTarget.SetActive(true);
        else
            moveTarget = DCResourceProvider.InstancePrefab("movePoint");

        moveTarget.transform.position = movePos;

        moveLevel = 2;

        if (MovePointUpdate.Instance != null)
        {
            // MovePointUpdate.Instance is refreshed right away when it exists.
            MovePointUpdate.Instance.Update();
        }

        TiltType(GetDirRotation());
    }

    public void SetMoveLevel(int lev)
    {
        moveLevel = lev;
    }

    /// <summary>
    /// Places the marker like SetTarget but leaves moveLevel as it is, so at level 0 the ship stays
    /// still until SetMoveLevel starts a trip.
    /// </summary>
    public void SetMovePoint(Vector3 movePos)
    {
        if (moveTarget)
            moveTarget.SetActive(true);
        else
            moveTarget = DCResourceProvider.InstancePrefab("movePoint");

        moveTarget.transform.position = movePos;

        if (MovePointUpdate.Instance != null)
        {
            MovePointUpdate.Instance.Update();
        }
    }

    //회전 방향 (-1 또는 1)
    int GetDirRotation()
    {
        // Returns -1 when the target yaw lies within the half turn of increasing yaw (clockwise
        // from above) from the current yaw, and 1 otherwise. For example, at current yaw 270, bb
        // is 90 and a target of 200 lies between them, so the result is 1. At current yaw 90, bb
        // is 270 and a target of 200 lies between them, so the result is -1.
        rollRotation = Quaternion.LookRotation(moveTarget.transform.position - myTf.position, Vector3.up);
        rollRotation.eulerAngles = new Vector3(0, rollRotation.eulerAngles.y, 0);
        betweenAngle = Quaternion.Angle(rollRotation, myTf.rotation);
        //현재 y가 180보다 클 시 180을 뺌
        if(myTf.rotation.eulerAngles.y > 180)
        {
            float bb = myTf.rotation.eulerAngles.y - 180;
            if(myTf.rotation.eulerAngles.y > rollRotation.eulerAngles.y)
            {
                if(bb < rollRotation.eulerAngles.y)
                {
                    return 1;
                }
            }
            return -1;
        }

        //아닐경우 180 더함
        else
        {
            float bb = myTf.rotation.eulerAngles.y + 180;
            if (myTf.rotation.eulerAngles.y < rollRotation.eulerAngles.y)
            {
                if (bb > rollRotation.eulerAngles.y)
                {
                    return -1;
                }
            }
            return 1;
        }
    }

    /// <summary>
    /// Zeroes only the shared input axes and the linear velocity. Angular velocity and moveLevel
    /// are untouched, so an ongoing trip adds thrust again on the next physics step.
    /// </summary>
    public void StopMoveShip()
    {
        GameData.horizontalAxis.Val = 0;
        GameData.verticalAxis.Val = 0;

        myBody.velocity = Vector3.zero;
    }

    /// <summary>
    /// Caches the last engine type and pushes it to the EngineControl of every fleet ship only when
    /// it changes. The values used here are 0 when idle or turning in place, 1 for thrust and 2 for
    /// boosted thrust.
    /// </summary>
    void BoostMoveType(int type)
    {
        if (engineMoveType == type)
            return;

        engineMoveType = type;
        for (int i = 0; i < sfdManager.GetCount(); i++)
        {
            sfdManager.GetTypeFleetShip<EngineControl>(i).SetBoostPow(type);
        }
    }

    /// <summary>
    /// Applies the same change-only push to TiltControl: 0 is level, and ±1 follows the turn side
    /// from GetDirRotation.
    /// </summary>
    void TiltType(int type)
    {
        if (tiltType == type)
            return;

        tiltType = type;
        for (int i = 0; i < sfdManager.GetCount(); i++)
        {
            sfdManager.GetTypeFleetShip<TiltControl>(i).SetTilt(type);
        }
    }

    //180도 맞춤
    float Calcu180Angle(float angle)
    {
        // Wraps a yaw difference into -180..180, so 350 becomes -10. It applies only one
        // correction, so inputs must lie within -540..540.
        if (angle > 180)
            return angle - 360;
        else if (angle < -180)
            return angle + 360;
        return angle;
    }

    public void Lockon(Transform tf)
    {
        lockonTF = tf;
    }

    /// <summary>
    /// Passes tf, which is null by default, to the Launcher found under each fleet ship; ships
    /// without a Launcher are skipped.
    /// </summary>
    public void AttackOnOff(Transform tf = null)
    {
        Launcher fleetLauncher = null;
        for (int i = 0; i < sfdManager.GetCount(); i++)
        {
            fleetLauncher = sfdManager.GetFleetShipInChildren<Launcher>(i);
            if (fleetLauncher != null)
            {
                fleetLauncher.Lock_on(tf);
            }
        }
    }

    public void SetMoveOnOff(bool b)
    {
        isMove = b;
    }
}
