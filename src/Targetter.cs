/*
 * Keeps one ship's attack lock and runs its fortress hacking. Update first checks or gets a target
 * according to searchType. In linear mode a forward ray must stay on the same ship for 1.5 s
 * before it locks. In circular mode OnTriggerStay locks through SetTargeting, and the player ship
 * also reads taps in TouchEvent. In click mode short taps go to ClickEvent. Update then advances
 * the hacking state that OnTriggerEnter starts and OnTriggerExit cancels, and MsgSend turns each
 * hacking step into player menus. lockonTF, isTargeting and the hacking flags are shared by every
 * path, and range checks compare squared distances against doubleSearchDis.
 */
using UnityEngine;
using DG.Tweening;

public class Targetter : MonoBehaviour
{
    /// <summary>
    /// Chooses which branch of Update runs. Start also enables this object's collider only for
    /// circular.
    /// </summary>
    public enum SearchType
    {
        linear, circular, click
    };

    /// <summary>
    /// Used to skip this ship's own colliders when picking targets. The literal "PlayerShip"
    /// selects the player's UI and input paths.
    /// </summary>
    public string ID;
    public DCTeamType teamType;
    private Transform myTf;
    private Transform mainCamTf;
    public Transform spaceFleetObj;
    public BattleShipController shipController;
    private SpaceFleetDataManager sfdManager;
    public SearchType searchType = SearchType.circular;
    // broad
    public float searchDis = 600;
    /// <summary>
    /// mask filters the linear raycast, the gizmo ray and the tap spherecast. gridMask filters the
    /// tap-to-move raycast.
    /// </summary>
    public LayerMask mask = -1;
    public LayerMask gridMask = -1;
    public LayerMask bodyMask = -1;
    /// <summary>
    /// Seconds the linear ray has stayed on the current candidate. A lock happens once it passes
    /// 1.5.
    /// </summary>
    private float lockonTime;
    /// <summary>
    /// Holds the locked target. In linear mode it can also hold an unconfirmed candidate while
    /// isTargeting is still false.
    /// </summary>
    private Transform lockonTF;
    private bool isTargeting;
    private float fireRange;
    /// <summary>
    /// Holds searchDis squared, so it can be compared with sqrMagnitude. For example, searchDis 600
    /// gives 360000.
    /// </summary>
    private float doubleSearchDis;
    // hacking
    private Transform hackingTF;
    private FortressManager fortressM;
    private UIHackingProgress hackingProgress;
    private bool isHacking;
    private bool isHackingBlocked;
    /// <summary>
    /// hackingTime counts up each frame toward hackingCompleteTime, and hacking succeeds when it
    /// reaches it.
    /// </summary>
    private float hackingTime;
    private float hackingCompleteTime;
    private HackingLineControl hackingLine;
    /// <summary>
    /// Last page MsgSend showed, or -1 for none. It stops per-frame calls from reopening the same
    /// menu.
    /// </summary>
    private int openPage = -1;
    // mobile
    private float touchTime;
    private bool isTouch;
    private int touchID;
    // UI
    private GameObject lockonUI;
    /// <summary>
    /// Cleared by SetAttackOnOff(false). It stops Update, OnTriggerEnter and OnTriggerStay.
    /// </summary>
    private bool isActive;

    /// <summary>
    /// In the editor, draws the linear search ray and the point it hits. It reuses the hitDraw
    /// field that Update also writes.
    /// </summary>
    void OnDrawGizmos()
    {
        // myTf is set in Start, so gizmos drawn before Start would have no transform.
        if (myTf == null)
            return;

        //raycast
        if (searchType == SearchType.circular)
            return;

        Gizmos.color = Color.blue;
        Vector3 pos = myTf.position + myTf.forward * 100;
        Gizmos.DrawLine(pos, myTf.position + myTf.forward * searchDis);
        if (Physics.Raycast(pos, myTf.forward, out hitDraw, searchDis, mask))
            Gizmos.DrawSphere(hitDraw.point, 0.02f);
    }

    /// <summary>
    /// Caches transforms and the squared range. It also finds the fleet's SpaceFleetDataManager on
    /// the parent, which the lock filters and TryHaking need.
    /// </summary>
    private void Start()
    {
        myTf = GetComponent<Transform>();
        mainCamTf = Camera.main.transform;
        doubleSearchDis = searchDis * searchDis;
        isActive = true;
        if (GetComponent<Collider>())
            GetComponent<Collider>().enabled = searchType == SearchType.circular ? true : false;
        sfdManager = myTf.parent.GetComponent<SpaceFleetDataManager>();
    }

    void Update()
    {
        if (!isActive) return;
        if (!GameData.isGameStart) return;

        switch (searchType)
        {
            case SearchType.linear:
                if (mainCamTf == null)
                    return;
                // Keeps only the camera's yaw, so the search ray points level in the direction the
                // camera faces.
                myTf.eulerAngles = new Vector3(0, mainCamTf.eulerAngles.y, 0);

                if (isTargeting)
                {
                    // A destroyed Unity object compares equal to null, which is how a killed
                    // target is caught here.
                    if (lockonTF == null)   // Object was dead...
                    {
                        isTargeting = false;
                    }
                    else
                    {
                        // Releases a lock that moved out of range. Example: a target 700 away
                        // gives 490000, which is at least 360000, so it is dropped.
                        fireRange = (lockonTF.position - myTf.position).sqrMagnitude;
                        if (fireRange >= doubleSearchDis)
                        {
                            isTargeting = false;
                            lockonTF = null;
                            shipController.AttackOnOff(null);
                        }
                    }
                }
                else
                {
                    // The first ray hit becomes the candidate unless it carries this ship's own
                    // ID. Later frames on the same ID add time, and any other hit or a miss clears
                    // the candidate. At 60 fps about 90 frames are needed.
                    if (Physics.Raycast(myTf.position, myTf.forward, out hitDraw, searchDis, mask))
                    {
                        if (lockonTF == null)
                        {
                            if (!(ID.Equals(GetColliderID(hitDraw.transform))))
                                lockonTF = hitDraw.transform;
                            lockonTime = 0;
                        }
                        else
                        {
                            // Compares by ID rather than by transform, so hitting another collider
                            // of the same ship still counts.
                            if (GetColliderID(lockonTF).Equals(GetColliderID(hitDraw.transform)))
                            {
                                lockonTime += Time.deltaTime;
                                if (lockonTime > 1.5f)
                                {
                                    lockonTime = 0;
                                    isTargeting = true;
                                    shipController.AttackOnOff(hitDraw.transform);
                                }
                            }
                            else
                            {
                                lockonTF = null;
                            }
                        }
                    }
                    else
                    {
                        lockonTF = null;
                    }
                }
                break;
            case SearchType.circular:
                // Only checks the existing lock here, because OnTriggerStay does the acquiring.
                // Unlike SetTargeting, cloaking or nebula drops the lock even when the fleet has
                // an observer or radar.
                if (isTargeting)
                {
                    if (lockonTF == null)   // Object was dead...
                    {
                        LockOff();
                    }
                    else
                    {
                        fireRange = (lockonTF.position - myTf.position).sqrMagnitude;
                        if (fireRange >= doubleSearchDis)
                        {
                            LockOff();
                        }
                        else
                        {
                            SpaceShipDamage ssd = lockonTF.GetComponent<SpaceShipDamage>();
                            if (ssd != null)
                            {
                                if (ssd.GetCloaking() || ssd.GetNebula())
                                    LockOff();
                            }
                        }
                    }
                }
                // Only the player ship reads tap input in circular mode.
                if (ID.Equals("PlayerShip"))
                    TouchEvent();
                break;
            case SearchType.click:
                if (isTargeting)
                {
                    if (lockonTF == null)   // Object was dead...
                    {
                        isTargeting = false;
                        if (lockonUI)
                            Destroy(lockonUI);
                        shipController.AttackOnOff(null);
                        MenuProvider.Instance.CloseMenu("MenuLockOnState");
                    }
                    else
                    {
                        fireRange = (lockonTF.position - myTf.position).sqrMagnitude;
                        if (fireRange >= doubleSearchDis)
                        {
                            isTargeting = false;
                            lockonTF = null;
                            Destroy(lockonUI);
                            shipController.AttackOnOff(null);
                            MenuProvider.Instance.CloseMenu("MenuLockOnState");
                        }
                    }
                }
                // A press counts as a click only if released within 0.3 s of accumulated frame
                // time and it did not start over UI.
                if (isTouch) touchTime += Time.deltaTime;
                // The editor uses the mouse. Devices scan every touch and ignore those over UI
                // elements.
                if (Application.isEditor)
                {
                    if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                    {
                        isTouch = true;
                        touchTime = 0f;
                    }
                    if (Input.GetMouseButtonUp(0) && touchTime < 0.3f && isTouch)
                    {
                        ClickEvent(GetClickedObject(Input.mousePosition));
                        isTouch = false;
                    }
                }
                else
                {
                    if (Input.touchCount > 0)
                    {
                        for (int i = 0; i < Input.touchCount; ++i)
                        {
                            Touch touch = Input.GetTouch(i);
                            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                                continue;
                            switch (touch.phase)
                            {
                                case TouchPhase.Began:
                                    isTouch = true;
                                    touchID = touch.fingerId;
                                    touchTime = 0f;
                                    break;
                                case TouchPhase.Ended:
                                    // Only the finger that started the tracked touch can finish
                                    // the tap.
                                    if (touchID == touch.fingerId && touchTime < 0.3f && isTouch)
                                    {
                                        ClickEvent(GetClickedObject((Vector3)touch.position));
                                        isTouch = false;
                                    }
                                    break;
                            }
                        }
                    }
                }
                break;
        }
        // Runs in every search mode. isHacking means progress is counting, and isHackingBlocked
        // means waiting for the fortress's own normalisedHackingTime to reach 1.
        if (isHacking)
        {
            // A negative fortress value ends this attempt. If the fortress is not owned by this ID
            // and is another team's or no team's, the ship waits blocked (page 0). Otherwise it
            // shows the already-complete page (3).
            if (fortressM.normalisedHackingTime < 0)
            {
                if (!fortressM.currentProprietorID.Equals(ID))
                    if (fortressM.teamType != teamType || fortressM.teamType == DCTeamType.TypeNone)
                    {
                        if (isHacking)
                            DCUtility.SoundPopAtOrigin("failed");
                        isHacking = false;
                        isHackingBlocked = true;
                        MsgSend(0);
                        return;
                    }

                isHacking = false;
                isHackingBlocked = false;
                MsgSend(3);
            }
            else
            {
                // Saving the old value makes the completion sound play only on the frame the
                // threshold is crossed.
                float preProgress = hackingTime;
                hackingTime += Time.deltaTime;
                if (hackingProgress != null)
                    hackingProgress.UpdateUI(Mathf.Clamp(hackingTime / hackingCompleteTime, 0, 1));
                if (hackingTime >= hackingCompleteTime)
                {
                    if (preProgress < hackingCompleteTime)
                        DCUtility.SoundPopAtOrigin("hackingComplete");

                    isHacking = false;
                    // Once success is reported, the progress menu closes after a delay, the link
                    // line ends and hackingTF is released.
                    fortressM.SuccessHacking(ID, teamType, 30f);
                    MsgSend(2);
                    MenuProvider.Instance.GetMenu("MenuHacking").GetComponent<UIHackingProgress>().CloseMenuDelay();
                    if (hackingLine != null)
                    {
                        hackingLine.HackingEnd();
                        hackingLine = null;
                    }
                    hackingTF = null;
                }
            }
        }
        else
        {
            // While blocked, the UI mirrors the fortress's progress. When it reaches 1, hacking
            // restarts as page 1, here with the crew value scaled by 10 when working out the
            // duration.
            if (isHackingBlocked)
            {
                if (hackingProgress != null)
                    hackingProgress.UpdateUI(fortressM.normalisedHackingTime);
                if (fortressM.normalisedHackingTime >= 1f)
                {
                    MsgSend(1);
                    hackingCompleteTime = GameData.GetDecelerationTime(10, TryHaking() * 10);
                    hackingTime = 0f;
                    isHacking = true;
                    isHackingBlocked = false;
                }
            }
        }
    }

    /// <summary>
    /// Clears the lock. The player ship also removes its marker, stops attacking and closes the
    /// lock-on menu, while other ships tell their fleet's AIManager to stop.
    /// </summary>
    public void LockOff()
    {
        isTargeting = false;
        lockonTF = null;
        if (ID.Equals("PlayerShip"))
        {
            if (lockonUI)
                Destroy(lockonUI);
            shipController.AttackOnOff(null);
            MenuProvider.Instance.CloseMenu("MenuLockOnState");
        }
        else
        {
            spaceFleetObj.GetComponent<AIManager>().AttackOnOff(null);
        }
    }

    /// <summary>
    /// Reads player taps in circular mode. A press under 0.2 s by Time.time first tries ClickEvent
    /// to lock a ship, and if that fails, a raycast into gridMask up to 7000 sets the ship's move
    /// target. A press is not started over UI, while the minimap menu is open or during a fleet
    /// drag, and every release clears isTouch and GameData.isFleetDrag.
    /// </summary>
    void TouchEvent()
    {
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() &&
                !MenuProvider.Instance.GetActiveMenu("MenuMinimap") && !GameData.isFleetDrag)
            {
                isTouch = true;
                touchTime = Time.time;
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (isTouch && Time.time - touchTime < 0.2f && !ClickEvent(GetClickedObject(Input.mousePosition)))
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray.origin, ray.direction, out hit, 7000f, gridMask))
                    {
                        shipController.SetTarget(hit.point);
                    }
                }
                isTouch = false;
                GameData.isFleetDrag = false;
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch touch = Input.GetTouch(i);
                    // Touches over UI or with the minimap open are skipped. If the skipped touch
                    // is the tracked finger ending or cancelling, tracking is still reset, so the
                    // press cannot stay open.
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId) || MenuProvider.Instance.GetActiveMenu("MenuMinimap"))
                    {
                        if (touchID == touch.fingerId && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
                        {
                            isTouch = false;
                            GameData.isFleetDrag = false;
                        }
                        continue;
                    }
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            // Only one touch is tracked at a time, so a second finger does not
                            // replace the first.
                            if (!isTouch && !GameData.isFleetDrag)
                            {
                                isTouch = true;
                                touchID = touch.fingerId;
                                touchTime = Time.time;
                            }
                            break;
                        case TouchPhase.Ended:
                            if (touchID == touch.fingerId)
                            {
                                if (isTouch && Time.time - touchTime < 0.2f && !ClickEvent(GetClickedObject((Vector3)touch.position)))
                                {
                                    Ray ray = Camera.main.ScreenPointToRay((Vector3)touch.position);
                                    RaycastHit hit;
                                    if (Physics.Raycast(ray.origin, ray.direction, out hit, 7000f, gridMask))
                                    {
                                        shipController.SetTarget(hit.point);
                                    }
                                }
                                isTouch = false;
                                GameData.isFleetDrag = false;
                            }
                            break;
                        case TouchPhase.Canceled:
                            if (touchID == touch.fingerId)
                            {
                                isTouch = false;
                                GameData.isFleetDrag = false;
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks for SpaceShipDamage on the hit collider's object first, then on its direct parent.
    /// </summary>
    private SpaceShipDamage SearchSpaceShipDamage(GameObject clone)
    {
        SpaceShipDamage ssd = clone.GetComponent<SpaceShipDamage>();
        if (ssd == null)
            ssd = clone.transform.parent.GetComponent<SpaceShipDamage>();

        return ssd;
    }

    /// <summary>
    /// Returns true only when a lock was made, and TouchEvent treats false as a move command. It
    /// rejects this ship's own ID, teammates, cloaked ships without an observer, ships in a nebula
    /// without radar, and invincible ships. When this ship's team is TypeNone, no one counts as a
    /// teammate.
    /// </summary>
    private bool ClickEvent(GameObject clone)
    {
        if (clone == null)
            return false;
        SpaceShipDamage ssd = SearchSpaceShipDamage(clone);
        if (ssd == null)
            return false;
        if (ssd.ID.Equals(ID) ||
           (teamType != DCTeamType.TypeNone && ssd.teamType == teamType) ||
           (ssd.GetCloaking() && !sfdManager.GetUseObserver()) ||
           (ssd.GetNebula() && !sfdManager.GetUseRadar()) ||
           (ssd.GetInvincibility()))
            return false;
        lockonTF = ssd.transform;
        isTargeting = true;
        if (lockonUI)
            Destroy(lockonUI);
        Debug.Log("in~~~~");
        // Any earlier marker was destroyed above. The new "lockon" prefab is built for the target,
        // then placed by local offset and scale.
        lockonUI = DCResourceProvider.InstancePrefab("lockon", lockonTF.gameObject);
        DCUtility.SoundPopAtOrigin("lockOn");
        lockonUI.transform.localPosition = new Vector3(0f, 0.2f, 0f);
        lockonUI.transform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
        shipController.AttackOnOff(lockonTF);
        MenuProvider.Instance.OpenMenu("MenuLockOnState");
        LockOnStateUI lsuiControl = MenuProvider.Instance.GetMenu("MenuLockOnState").GetComponent<LockOnStateUI>();
        lsuiControl.AssignDamage(ssd);
        return true;
    }

    /// <summary>
    /// A fortress is detected when the other collider's parent has the "Fortress" tag, and its
    /// grandparent holds the FortressManager. Hacking starts only if the fleet's crew hacking total
    /// is above 0. CheckTryHaking then decides: 0 means already complete (page 3), 1 starts the
    /// timer, 2 means blocked (page 0), and any other value changes nothing.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!isActive) return;
        if (!GameData.isGameStart) return;
        if (string.IsNullOrEmpty(ID))
            return;
        if (other.transform.parent != null && other.transform.parent.tag.Equals("Fortress"))
        {
            float totalHackingValue = TryHaking();
            if (totalHackingValue > 0f)
            {
                hackingTF = other.transform.parent.parent;
                // Reuses an existing link line by re-initialising it, instead of creating a second
                // one.
                if (hackingLine == null)
                {
                    hackingLine = HackingLineControl.HackingStart(myTf, hackingTF);
                }
                else
                {
                    hackingLine.Init(myTf, hackingTF);
                }
                fortressM = hackingTF.GetComponent<FortressManager>();
                switch (fortressM.CheckTryHaking(ID, teamType))
                {
                    case 0:
                        MsgSend(3);
                        break;
                    case 1:
                        MsgSend(1);

                        // The duration comes from the crew hacking total scaled by 100.
                        hackingCompleteTime = GameData.GetDecelerationTime(10, totalHackingValue * 100);
                        hackingTime = 0f;
                        isHacking = true;
                        isHackingBlocked = false;
                        break;
                    case 2:
                        isHacking = false;
                        isHackingBlocked = true;
                        MsgSend(0);
                        break;
                    default:
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Only leaving the fortress being hacked cancels hacking. Resetting openPage to -1 lets the
    /// next MsgSend reopen a menu. This callback does not check isActive or whether the game has
    /// started.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.transform.parent != null && other.transform.parent.tag.Equals("Fortress"))
        {
            if (other.transform.parent.parent == hackingTF)
            {
                Debug.Log("hacking out");
                isHacking = false;
                isHackingBlocked = false;
                openPage = -1;
                MenuProvider.Instance.CloseMenu("MenuAlreadyComplete");
                MenuProvider.Instance.CloseMenu("MenuHacking");
                if (hackingLine != null)
                {
                    hackingLine.HackingEnd();
                    hackingLine = null;
                }
            }
        }
    }

    /// <summary>
    /// Gets targets in circular mode. It only looks at Block or Shootable layer colliders, not
    /// while the fleet's invincibilityTime is above 0, and only when nothing is locked.
    /// SetTargeting gets the collider's parent object.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (!isActive) return;
        if (!GameData.isGameStart) return;
        if (string.IsNullOrEmpty(ID))
            return;
        if (other.gameObject.layer != LayerMask.NameToLayer("Block") &&
            other.gameObject.layer != LayerMask.NameToLayer("Shootable"))
            return;

        if (sfdManager.invincibilityTime > 0) return;

        if (searchType == SearchType.circular)
        {
            if (lockonTF == null)
            {
                if (other.transform.parent != null)
                {
                    SetTargeting(other.transform.parent.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Shows hacking menus for the player ship only. Page 3 opens the already-complete menu, and
    /// pages 0 to 2 select that tab of the hacking menu and cache its progress component. Page 2,
    /// success, also gives crew experience.
    /// </summary>
    private void MsgSend(int select)
    {
        if (ID.Equals("PlayerShip"))
        {
            if (openPage != select)
            {
                openPage = select;
                if(select == 3)
                {
                    MenuProvider.Instance.OpenMenu("MenuAlreadyComplete");
                }
                else
                {
                    MenuProvider.Instance.OpenMenu("MenuHacking").GetComponent<DCTab>().TabSelect(select);
                    hackingProgress = MenuProvider.Instance.GetMenu("MenuHacking").GetComponent<UIHackingProgress>();
                }
                if (select == 2)
                    TryHaking(true);
            }
        }
    }

    /// <summary>
    /// Returns the fleet's total crew hacking value from the out parameter. With isExp, each listed
    /// crew member's BattleReport gains 5 experience in that skill.
    /// </summary>
    private float TryHaking(bool isExp = false)
    {
        float totalHackingValue;
        string[] crewID = sfdManager.GetCrewIDFormAllShipByCrewSkill("CrewSkillHacking", out totalHackingValue);
        if (isExp)
        {
            for (int i = 0; i < crewID.Length; ++i)
            {
                BattleReport br = BattleReport.dict[crewID[i]];
                br.CrewEarnedExp(5, "CrewSkillHacking");
            }
        }
        return totalHackingValue;
    }

    /// <summary>
    /// Raycast result shared by the gizmo drawing and the linear search in Update.
    /// </summary>
    private RaycastHit hitDraw;

    /// <summary>
    /// Same filters as ClickEvent, applied to a trigger contact, with fortress objects skipped and
    /// the Shootable layer required. Enemy fleets hand the target to AIManager. The player ship
    /// gets the same marker, sound, attack and menu as a click.
    /// </summary>
    private void SetTargeting(GameObject clone)
    {
        if (clone.tag.Equals("Fortress"))
            return;
        if (clone.layer == LayerMask.NameToLayer("Shootable"))
        {
            SpaceShipDamage ssd = clone.GetComponent<SpaceShipDamage>();
            if (ssd != null)
            {
                if (!ssd.ID.Equals(ID))
                {
                    if (ssd.teamType == DCTeamType.TypeNone || ssd.teamType != teamType)
                    {
                        if (!ssd.GetCloaking() || sfdManager.GetUseObserver())
                        {
                            if (!ssd.GetNebula() || sfdManager.GetUseRadar())
                            {
                                if (!ssd.GetInvincibility())
                                {
                                    lockonTF = clone.transform;
                                    isTargeting = true;
                                    if (ID.Equals("PlayerShip"))
                                    {
                                        lockonTF = ssd.transform;
                                        isTargeting = true;
                                        if (lockonUI)
                                            Destroy(lockonUI);
                                        DCUtility.SoundPopAtOrigin("lockOn");
                                        lockonUI = DCResourceProvider.InstancePrefab("lockon", lockonTF.gameObject);
                                        lockonUI.transform.localPosition = new Vector3(0, 0.2f, 0);
                                        lockonUI.transform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
                                        shipController.AttackOnOff(lockonTF);
                                        MenuProvider.Instance.OpenMenu("MenuLockOnState");
                                        LockOnStateUI lsuiControl = MenuProvider.Instance.GetMenu("MenuLockOnState").GetComponent<LockOnStateUI>();
                                        lsuiControl.AssignDamage(ssd);
                                    }
                                    else
                                    {
                                        spaceFleetObj.GetComponent<AIManager>().AttackOnOff(lockonTF);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raycasts every UI element at the screen point through the current EventSystem, and returns
    /// true if any was hit.
    /// </summary>
    public bool IsPointerOverUIObject(Vector2 touchPos)
    {
        UnityEngine.EventSystems.PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = touchPos;
        System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> results = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Casts a sphere of radius 15 from the camera through the screen point for up to 7000 against
    /// mask, so small ships are easier to tap. Returns null on a miss.
    /// </summary>
    private GameObject GetClickedObject(Vector3 inputPosition)
    {
        RaycastHit hit;
        GameObject target = null;
        Ray ray = Camera.main.ScreenPointToRay(inputPosition);
        if (Physics.SphereCast(ray.origin, 15f, ray.direction, out hit, 7000f, mask))
        {
            target = hit.collider.gameObject;
        }
        return target;
    }

    /// <summary>
    /// Uses the SpaceShipDamage ID if present, otherwise the SpaceFleetDataManager ID on the same
    /// transform.
    /// </summary>
    private string GetColliderID(Transform tf)
    {
        string _ID = string.Empty;
        SpaceShipDamage ssd = tf.GetComponent<SpaceShipDamage>();
        if (ssd == null)
        {
            SpaceFleetDataManager sfdm = tf.GetComponent<SpaceFleetDataManager>();
            _ID = sfdm.ID;
        }
        else
        {
            _ID = ssd.ID;
        }

        return _ID;
    }

    /// <summary>
    /// Passing false drops the lock, tells the fleet's AIManager (if any) to stop, and deactivates
    /// this component. Passing true only reactivates it.
    /// </summary>
    public void SetAttackOnOff(bool b)
    {
        if (!b)
        {
            lockonTF = null;
            isTargeting = false;
            AIManager aim = spaceFleetObj.GetComponent<AIManager>();
            if (aim != null) aim.AttackOnOff(null);
        }
        isActive = b;
    }

    /// <summary>
    /// Reports a target only while isTargeting, so an unconfirmed linear candidate is never
    /// reported.
    /// </summary>
    public bool CheckLockonTF(out Transform tf)
    {
        if (isTargeting)
        {
            tf = lockonTF;
            return true;
        }
        tf = null;
        return false;
    }
}
