/*
 * Spawns one AI-controlled fleet and steers it. A Create method fills shipDatas from a PVP virtual
 * player, the stage's enemy id list, a named stage fleet or random ids. A MakeFormation method
 * then gives each entry a grid cell, and MakeShip instantiates the prefabs under the "anchor"
 * child, sets their stats and launchers, and registers them with the SpaceFleetDataManager. Each
 * frame Update turns the whole fleet toward target, protectTarget or the stored rollRotation, and
 * FixedUpdate pushes it forward once the remaining turn is under 40 degrees. A Sensor reports
 * blocking hits to CheckBlock, which drops both targets and steers away for 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

/// <summary>
/// Moves as a single body: one Rigidbody and one yaw rotation on this object carry every ship, and
/// the ships sit at fixed offsets under the anchor transform.
/// </summary>
public class AIManager : MonoBehaviour
{
    /// <summary>
    /// Looked up in Awake and used by MakeShip, UpdateCenterPos and AttackOnOff. It holds the
    /// spawned ship transforms that those methods iterate by index.
    /// </summary>
    private SpaceFleetDataManager sfdManager;
    public DCTeamType teamType;
    public PlayerAvatarData shipInfo;

    /// <summary>
    /// Steering reads target and protectTarget. When both are null, Update falls back to BaseTarget
    /// and the last rollRotation.
    /// </summary>
    public Targetter targetter;

    public Transform parent;
    /// <summary>
    /// Grid bounds of the spawned ships, rebuilt by UpdateCenterPos. They are in formation cells,
    /// not world units, and SetBoxCollider reads them afterwards.
    /// </summary>
    public Vector2 min, max;
    Transform myTf;
    /// <summary>
    /// Anchor offset that centres the formation on this object. Update eases the anchor toward it,
    /// and MakeShip snaps the anchor to it.
    /// </summary>
    Vector3 toPositoin;
    public List<StarShipData> shipDatas = new List<StarShipData>();

    public Transform target;
    public Transform protectTarget;
    /// <summary>
    /// Heading target for CheckBlock's blocking case, num 2: the fleet turns to face this point.
    /// </summary>
    public Vector3 baseArea;
    public float weaponRange;
    /// <summary>
    /// Compared against squared distances in Update, so the 360000 set in Awake is a radius of 600
    /// units. Inside it the fleet circles its target instead of heading straight at it.
    /// </summary>
    private float weaponRangeDouble;

    /// <summary>
    /// Desired yaw-only heading. The LookAt methods overwrite it every frame, while CheckBlock sets
    /// it once and BaseTarget keeps steering toward it after targets are cleared.
    /// </summary>
    Quaternion rollRotation;

    
    Rigidbody myBody;
    public float moveforce = 100f;
    public float boostMultiplier = 2f;
    /// <summary>
    /// Only BTypeMove reads this flag, to scale the thrust by boostMultiplier.
    /// </summary>
    bool isBoost = false;

    /// <summary>
    /// Acts as a turn rate in degrees per second, because each turn step is a Slerp by delta *
    /// angleforce / remaining angle.
    /// </summary>
    public float angleforce = 50f;

    /// <summary>
    /// Side of the orbit, either +1 or -1. It decides whether the 75-degree offset in the orbit
    /// methods is added or subtracted, and it flips after each changeDirTime seconds of targeting.
    /// </summary>
    int rightAngle = 1;
    float rightAngleTime = 0f;
    float changeDirTime = 0f;
    bool isMove;
    public bool isCrash = false;
    /// <summary>
    /// Angle left between the heading and the desired heading, written by Update. FixedUpdate reads
    /// it to decide whether to thrust.
    /// </summary>
    float shipAngle;
    float progressTime;
    /// <summary>
    /// Size of one formation cell in local units: 34 along x and 40 along z. It converts grid
    /// positions into anchor-space offsets and collider size.
    /// </summary>
    Vector2 boxSize = new Vector2(34f, 40f);

    public Component[] childMeterials;
    /// <summary>
    /// Static, so every AIManager shares it. Each source material name is cloned and tinted red
    /// once, and later ships reuse the same tinted instance.
    /// </summary>
    public static Dictionary<string, Material> redMatDict;
    /// <summary>
    /// Pool of special ship categories 0 to 11 for RandomShipID. Each pick removes its category, so
    /// a category appears at most once until the pool is refilled.
    /// </summary>
    private List<int> specialShipNumber = new List<int>();

    void Awake()
	{
        // Reuses a Rigidbody already on the object, or adds one, and then configures it for flat
        // movement.
        myBody = GetComponent<Rigidbody>();
        if (myBody == null)
        {
            myBody = gameObject.AddComponent<Rigidbody>() as Rigidbody;
        }
        myBody.useGravity = false;
        myBody.drag = 1f;
        myBody.angularDrag = 1f;
        // Keeps motion in the XZ plane and allows rotation only around Y, which matches the
        // yaw-only headings built by the LookAt methods.
        myBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

        sfdManager = GetComponent<SpaceFleetDataManager>();
        myTf = GetComponent<Transform>();
        // Ships are parented under the "anchor" child. Update slides this transform to keep the
        // formation centred.
        parent = myTf.Find("anchor");
        // 600 squared, because the check in Update compares against SqrMagnitude.
        weaponRangeDouble = 360000f;
        rollRotation = Quaternion.identity;
        isMove = true;

        Sensor sensor = gameObject.AddComponent<Sensor>();
        // Blocking events from the Sensor arrive through CheckBlock. The Sensor is added here, so
        // it exists whenever this component is awake.
        sensor.isCrash.OnValChange += CheckBlock;
        // Picks the starting orbit side with even odds.
        rightAngle = UnityEngine.Random.Range(0, 100) < 50 ? -1 : 1;
        // Random.Range with ints excludes the upper bound, so the first side switch comes after 15
        // to 24 seconds of targeting.
        changeDirTime = 20 + UnityEngine.Random.Range(-5, 5);

    }

    /// <summary>
    /// Handles a Sensor value. With 2 the fleet turns to face baseArea, and with 1 it turns 90 to
    /// 269 degrees away from its current yaw. In both cases it clears both targets and ignores
    /// further events for 1.5 seconds. Any other value does nothing.
    /// </summary>
    public void CheckBlock(int num)
    {
        // Ignores new events while a previous escape is still running, so a second hit cannot
        // restart the turn or the timer.
        if (isCrash)
            return;

        if (num == 2)
        {
            // Clearing both targets makes Update fall through to BaseTarget, which turns toward
            // the rollRotation set below.
            target = null;
            protectTarget = null;
            isCrash = true;
            rollRotation = Quaternion.LookRotation(baseArea - myTf.position, Vector3.up);
            // Drops pitch and roll, so the escape heading stays level like every other heading.
            rollRotation.eulerAngles = new Vector3(0f, rollRotation.eulerAngles.y, 0f);
            StartCoroutine(WaitNextCall(1.5f));
            return;
        }

        if (num == 1)
        {
            target = null;
            protectTarget = null;
            isCrash = true;
            // Example: at yaw 10 with a roll of 180, the new heading is 190, directly behind. This
            // writes the field in place because rollRotation is a field, not a copy.
            rollRotation.eulerAngles = new Vector3(0f, myTf.eulerAngles.y + UnityEngine.Random.Range(90, 270), 0f);
            StartCoroutine(WaitNextCall(1.5f));
            return;
        }



    }

    /// <summary>
    /// Ends the escape window after the given delay. Targets stay cleared, and AttackOnOff has to
    /// set target again. In an alliance fleet on a protect stage, protectTarget is looked up again
    /// from the stage goal.
    /// </summary>
    IEnumerator WaitNextCall(float time)
    {
        yield return new WaitForSeconds(time);
        isCrash = false;
        if (teamType == DCTeamType.alliance && GameData.currentStageConst.goal[0].goalType == StageConst.GoalType.protect)
        {
            protectTarget = CosmicRuler.Instance.GetGoalTarget();
        }
    }

    void Update()
    {
        // Both the global AI stop and SetMoveOnOff(false) freeze steering and the anchor slide.
        if (GameData.isStopAI || !isMove) return;
        if (GameData.currentBattleState != GameData.BattleState.play) return;

		// Priority order: attack target first, then protect target, then the stored heading.
		if (target)
		{
			rightAngleTime += Time.deltaTime;
			// Example: with changeDirTime 18, once 18 seconds of targeting have built up, the
			// timer resets, a new 15 to 24 second interval is drawn and the orbit side flips.
			if (rightAngleTime > changeDirTime)
			{
				rightAngleTime = 0f;
				changeDirTime = 20 + UnityEngine.Random.Range(-5, 5);
				rightAngle *= -1;
			}
			// Within 600 units the fleet steers 75 degrees off the line to the target and circles
			// it. Farther away it heads straight at the target.
			if(Vector3.SqrMagnitude(target.position - myTf.position) < weaponRangeDouble)
			{
				shipAngle = LookAtTarget90(Time.deltaTime);
			}
			else
			{
				shipAngle = LookAtTarget(Time.deltaTime);
			}
		}
        else if (protectTarget)
        {
            rightAngleTime += Time.deltaTime;
            if (rightAngleTime > changeDirTime)
            {
                rightAngleTime = 0f;
                changeDirTime = 20 + UnityEngine.Random.Range(-5, 5);
                rightAngle *= -1;
            }
            // Same orbit-or-approach rule as for target, using the protected object's position.
            if (Vector3.SqrMagnitude(protectTarget.position - myTf.position) < weaponRangeDouble)
            {
                shipAngle = LookAtProtectTarget90(Time.deltaTime);
            }
            else
            {
                shipAngle = LookAtProtectTarget(Time.deltaTime);
            }
        }
        else
        {
            shipAngle = BaseTarget(Time.deltaTime);
        }


        // Lerps by deltaTime each frame, so the anchor moves a fraction of its remaining distance
        // and eases into the centred position after UpdateCenterPos changes toPositoin.
        parent.localPosition = Vector3.Lerp(parent.localPosition, toPositoin, Time.deltaTime);
    }

	private void FixedUpdate()
	{
        if (GameData.isStopAI || !isMove) return;
        // Thrust waits until the fleet is within 40 degrees of its desired heading, so a large
        // turn is made mostly in place before the fleet moves.
        if (shipAngle < 40f) BTypeMove();

        
    }

	void ShipFormation()
	{
	}

    /// <summary>
    /// Builds a random fleet of 3 to 5 ships. The special pool is refilled first, so each special
    /// category can appear at most once in this fleet. Then it lays out the formation and spawns
    /// the ships.
    /// </summary>
    public void CreateRadomShip()
    {
        shipDatas.Clear();

        specialShipNumber.Clear();
        for(int i = 0, imax = 12; i < imax; i++)
        {
            specialShipNumber.Add(i);
        }

        int shipCount = 0;
        // Int Random.Range excludes 6, so the count is 3, 4 or 5, which matches the formation
        // cases below.
        shipCount = UnityEngine.Random.Range(3, 6);

        for (int i = 0, imax = shipCount; i < imax; i++)
        {
            var baseData = ConstData<StarShipConst>.dict[RandomShipID()];

            var ssd = new StarShipData(baseData, 0);
            ssd.UpgradeData();
            shipDatas.Add(ssd);
        }

        switch (shipCount)
        {
            case 3:
                MakeFormation_3();
                break;
            case 4:
                MakeFormation_4();
                break;
            case 5:
                MakeFormation_5();
                break;
            default:
                MakeFormation_4();
                break;

        }
        MakeShip();
    }

    /// <summary>
    /// Chooses the fleet source by mode. In PVP it takes the next virtual player and shows that
    /// player's profile. When the stage lists enemy ids, it draws from them with a size tied to the
    /// last played galaxy. Otherwise it builds a random fleet. It then lays out the formation and
    /// spawns the ships.
    /// </summary>
    public void CreateShip()
    {
        shipDatas.Clear();
        int shipCount = 0;


        if (GameData.isPVPMode > 0)
        {
            // Takes and removes the first queued virtual player, so the next fleet built in PVP
            // gets the next one. This expects the list to be non-empty.
            shipInfo = FirebaseDBManager.Instance.virtualPlayers[0];
            FirebaseDBManager.Instance.virtualPlayers.RemoveAt(0);

            shipCount = shipInfo.ShipList.Count;
            for (int i = 0; i < shipCount; i++)
            {
                var baseData = ConstData<StarShipConst>.dict[shipInfo.ShipList[i]];
                var ssd = new StarShipData(baseData, 0);
                ssd.UpgradeData();
                shipDatas.Add(ssd);
            }

            GameObject profile = DCResourceProvider.InstancePrefab("profile", gameObject);

            var avatar = profile.GetComponent<UIUserProfile>();
            avatar.UpdateUI(shipInfo.avatarURL, shipInfo.name);
            
            // The profile is parented to this object, not to the anchor, so it stays put while the
            // anchor slides.
            profile.transform.localPosition = new Vector3(0f, 0.4f, 0f);
            profile.transform.localScale = new Vector3(12f, 12f, 12f);

        }
        else if (GameData.currentStageConst.enemyShipIDs != null && GameData.currentStageConst.enemyShipIDs.Length > 0)
        {
            // Galaxy 0, 1 and 2 give fleets of 1, 2 and 3 ships. For galaxies 3 to 5 the upper
            // bound is exclusive: galaxy 3 always gives 3 ships, and galaxy 5 gives 3 or 4.
            if (DataClass.Instance.userData.lastPlayedGalaxy < 3)
            {
                shipCount = DataClass.Instance.userData.lastPlayedGalaxy + 1;
            }
            else if (DataClass.Instance.userData.lastPlayedGalaxy < 6)
            {
                shipCount = UnityEngine.Random.Range(3, DataClass.Instance.userData.lastPlayedGalaxy + 1);
            }
            else
            {
                shipCount = UnityEngine.Random.Range(3, 6);
            }

            string ship = string.Empty;
            for (int i = 0, imax = shipCount; i < imax; i++)
            {
                // Draws each ship independently, so the same id can repeat.
                ship = GameData.currentStageConst.enemyShipIDs[UnityEngine.Random.Range(0, GameData.currentStageConst.enemyShipIDs.Length)];

                // A boss id drawn from the list is swapped for a random ship. This branch does not
                // refill specialShipNumber, so special picks come from whatever is left in the
                // pool, and only basic ids come out once it is empty.
                if (ship.Equals("s-boss-01"))
                {
                    ship = RandomShipID();
                }

                var baseData = ConstData<StarShipConst>.dict[ship];
                var ssd = new StarShipData(baseData, 0);
                ssd.UpgradeData();
                shipDatas.Add(ssd);
            }
        }
        else
        {
            shipCount = UnityEngine.Random.Range(3, 6);

            specialShipNumber.Clear();
            for (int i = 0, imax = 12; i < imax; i++)
            {
                specialShipNumber.Add(i);
            }

            for (int i = 0, imax = shipCount; i < imax; i++)
            {
                var baseData = ConstData<StarShipConst>.dict[RandomShipID()];
                var ssd = new StarShipData(baseData, 0);
                ssd.UpgradeData();
                shipDatas.Add(ssd);
            }
        }

        // Counts of 1 or 2 from the early-galaxy branch, and any PVP list length other than 3 to
        // 5, fall to the default four-ship layout.
        switch (shipCount)
		{
            case 3:
                MakeFormation_3();
                break;
            case 4:
                MakeFormation_4();
                break;
            case 5:
                MakeFormation_5();
                break;
            default:
                MakeFormation_4();
                break;

        }
        MakeShip();
    }

    /// <summary>
    /// Builds the fleet listed under the given id in the current stage data, keeping the listed
    /// order and count, and then lays it out and spawns it.
    /// </summary>
    public void CreateShip(string id)
    {
        shipDatas.Clear();
        var info = GameData.currentStageConst.GetSpaceFleetInfoFromID(id);
        var shipCount = info.shipConstID.Length;

        for (int i = 0, imax = shipCount; i < imax; i++)
        {
            var baseData = ConstData<StarShipConst>.dict[info.shipConstID[i]];
            var ssd = new StarShipData(baseData, 0);
            ssd.UpgradeData();
            shipDatas.Add(ssd);
        }

        switch (shipCount)
        {
            case 3:
                MakeFormation_3();
                break;
            case 4:
                MakeFormation_4();
                break;
            case 5:
                MakeFormation_5();
                break;
            default:
                MakeFormation_4();
                break;

        }
        MakeShip();
    }

    /// <summary>
    /// Needs shipDatas with formation cells already assigned. Spawns one ship per entry, skipping
    /// any whose first formation cell is noPoint, and gives each one visuals, stats, a health bar
    /// and a weapon. It registers each ship with sfdManager and finally centres the anchor.
    /// </summary>
    void MakeShip()
    {
        if(teamType == DCTeamType.alliance){
            // Registers this fleet's transform, once per call, as a friendly fleet.
            GameData.AddTeamFleet(myTf);
        }

        for (int i = 0, imax = shipDatas.Count; i < imax; i++)
        {
            if (shipDatas[i].formationPos[0] == IntVector2.noPoint)
            {
                continue;
            }

            StarShipConst data = ConstData<StarShipConst>.dict[shipDatas[i].shipId] as StarShipConst;

            // Each ship gets its own prefab instance. SetMaterialEnemy runs before parenting and
            // recolours only fleets that are not alliance.
            var go = UnityEngine.Object.Instantiate(data.shipPrefabRsc.Load(null) as GameObject);
            SetMaterialEnemy(go);

            go.transform.SetParentAndReset(parent, false, false, true);
            // Grid cell to anchor offset: x adds half of the extra width and z subtracts half of
            // the extra depth. Example: cell (1,2) with shipArea (2,2) gives x = 34 + 17 = 51 and
            // z = 80 - 20 = 60.
            float localPosX = shipDatas[i].formationPos[0].x * boxSize.x + (data.shipArea.x - 1) * boxSize.x / 2f;
            float localPosZ = shipDatas[i].formationPos[0].y * boxSize.y - (data.shipArea.y - 1) * boxSize.y / 2f;

            go.transform.localPosition = new Vector3(localPosX, 0f, localPosZ);
            

            go.transform.localScale = new Vector3(40f, 40f, 40f);


            go.transform.SetLayerRrecursively("Shootable");
            
            // Only prefabs with a "trail" child get a trail, tinted blue for the alliance and red
            // otherwise.
            var trail = go.transform.Find("trail");

            if (trail != null)
            {
                Transform traillauncher = UnityEngine.Object.Instantiate(DCResourceProvider.Load<GameObject>("shipTrail")).transform;
                traillauncher.SetParentAndReset(trail, true, true, true);

                var traillauncher2 = traillauncher.GetComponent<TrailRenderer>();
                                               
                if (teamType == DCTeamType.alliance)
                {

                    traillauncher2.startColor = Color.blue;
                    traillauncher2.endColor = Color.blue;
                }
                else
                {
                    traillauncher2.startColor = Color.red;
                    traillauncher2.endColor = Color.red;
                }
            }
            
            HoverAnim hover = go.AddComponent<HoverAnim>();
            hover.range = new Vector3(2, 2, 2);
            hover.speed = 11;
            hover.easeType = Ease.Linear;
            hover.Play();

            EngineControl ec = go.AddComponent<EngineControl>();
            ec.SettingThruster(0, 0);


            TiltControl tc = go.AddComponent<TiltControl>();

            SpaceShipDamage ssd = go.AddComponent<SpaceShipDamage>();
            // Uses this fleet object's name, so every ship in the fleet shares the same ID and is
            // told apart by UID.
            ssd.ID = name;
            ssd.UID = shipDatas[i].shipUId;
            ssd.formationPos = shipDatas[i].formationPos[0];
            ssd.isBoss = data.isBoss;
            ssd.shipArea = data.shipArea;
            ssd.SetSpaceFleetData(GetComponent<SpaceFleetDataManager>());
            ssd.teamType = teamType;

            ssd.shipName = data.shipDefaultName;
            ssd.isLocalizedName = data.isLocalizedName;

            // Base defence plus -5 to 4, since the int upper bound is exclusive, and never below
            // 1.
            ssd.def = Mathf.Max(((data.isBoss) ? GameData.enemyBossDef : GameData.enemyDef) + UnityEngine.Random.Range(-5, 5), 1);
            if (GameData.isPVPMode > 0) ssd.def = (int)Mathf.Min(ssd.def * PVPCorrectionAtkState(), AppData.Instance.maxPVPDef);
            // Turns defence into a damage multiplier that shrinks as defence grows. Example: def
            // 50 gives 1 - 50/150 = 0.667, and def 100 gives 0.5.
            ssd.defRat = 1f - ((float)ssd.def / ((float)ssd.def + 100f));

            ssd.evade = Mathf.Max(((data.isBoss) ? GameData.enemyBossEvade : GameData.enemyEvade) + UnityEngine.Random.Range(-5, 5), 1);

            

            if (data.isBoss)
            {
                ssd.FullHealthNShield(GameData.enemyBossHP, GameData.enemyBossSP);
                ssd.empDef = 90;
                ssd.ionDef = 90;
            }
            else
            {
                // Regular ships: a 20 percent chance of normal health with a shield, otherwise 1.5
                // times health and no shield.
                if (UnityEngine.Random.Range(0, 100) < 20)
                    ssd.FullHealthNShield(GameData.enemyHP, GameData.enemySP);
                else
                    ssd.FullHealthNShield(GameData.enemyHP * 1.5f, 0f);

                // Int range, so 1 to 9, against 90 for bosses.
                ssd.empDef = UnityEngine.Random.Range(1, 10);
                ssd.ionDef = UnityEngine.Random.Range(1,10);
            }

            ssd.destroyScore = data.destroyScore;
            // Truncated to int after the boost. Example: 100 base exp with a 0.25 boost gives 125.
            ssd.destroyExp = (int)(data.destroyExp * (1f + DataClass.Instance.GetExpBoost()));
            ssd.dropItems = new List<StarShipDropItem>(data.dropItems);

            var healthBar = DCResourceProvider.InstancePrefab("health", go);

            // Only this boss id gets a raised, wider bar. The bar is parented to the ship, so it
            // follows the hover animation.
            if (shipDatas[i].shipId.Equals("s-boss-01"))
            {
                healthBar.transform.localPosition = new Vector3(0f, 0.8f, 0f);
                healthBar.transform.localScale = new Vector3(.5f, .3f, .3f);
                healthBar.GetComponent<HealthBar>().AssignDamageable(ssd);
            }
            else
            {
                healthBar.transform.localPosition = new Vector3(0f, 0.4f, 0f);
                healthBar.transform.localScale = new Vector3(.3f, .3f, .3f);

                healthBar.GetComponent<HealthBar>().AssignDamageable(ssd);
            }


            Rigidbody shipBody = go.AddComponent<Rigidbody>();
            shipBody.isKinematic = true;//피격판정이 필요한 경우 발사처리 방식 변경해야함 kinematic으로 바꿔놓음
            shipBody.useGravity = false;

            // Registration order matters. UpdateCenterPos, AttackOnOff and the launchers reach the
            // ships through sfdManager, so a ship left unregistered here is left out of centring,
            // the collider and targeting.
            sfdManager.AddShipData(go.transform);

            #region 기체 무기
            // Ships whose launcher resource loads to null get no weapon but are still registered
            // and damageable.
            GameObject attackLauncherPrite = data.shipLauncherPrefabRsc.Load(null) as GameObject;
            if (attackLauncherPrite != null)
            {
                int atk = data.isBoss ? GameData.enemyBossAtk : GameData.enemyAtk;

                // Passive tech ships (the defense and special lines) deal half attack.
                if (data.techType == TechType.TechDefense || data.techType == TechType.TechSpecial) atk = (int)(atk * 0.5f);
                if (GameData.isPVPMode > 0) atk = (int)Mathf.Min(atk * PVPCorrectionAtkState(), AppData.Instance.maxPVPAtk);
                    GameObject launcher = UnityEngine.Object.Instantiate(attackLauncherPrite) as GameObject;
                    launcher.transform.SetParentAndReset(go.transform, true, true, true);
                    
                    if (data.shipType == StarShipType.ShipRepair)
                    {
                        RepairMechanic rm = launcher.GetComponent<RepairMechanic>();
                        // Repair strength grows with the id's rank. Example: rank 1 gives 5 and
                        // "s-repair-05" gives 13.
                        rm.SetFleetData(sfdManager, GetRepairRank(data.id) * 2 + 3, 1, -1f);
                    }
                    else
                    {
                        Launcher ln = launcher.GetComponent<Launcher>();
                        ln.ssd = sfdManager;
                        // Attack varies by -10 to 9 and is never below 1. The last argument is a
                        // random float from 0.5 to 1.
                        ln.Init(name, shipDatas[i].shipUId, Mathf.Max(atk + UnityEngine.Random.Range(-10, 10), 1), teamType, UnityEngine.Random.Range(0.5f, 1f));

                        if (data.shipType == StarShipType.ShipIon)
                        {
                            ln.isION = true;
                        }
                        else if (data.shipType == StarShipType.ShipLaser)
                        {
                            // Gives each laser launcher a 10 percent chance to pierce.
                            ln.isPierce = (UnityEngine.Random.Range(0, 100) < 10) ? true : false;
                        }
                        else if (GameData.isPVPMode > 0 && data.shipType == StarShipType.ShipNuclear)
                        {
                            ln.isNuclear = true;
                            // Nuclear, EMP and cloaking are enabled only in PVP, and their first
                            // use is held back until ten seconds after spawning.
                            ln.weaponCoolTime = Time.time + 10f;

                        }
                        else if (GameData.isPVPMode > 0 && data.shipType == StarShipType.ShipEmp)
                        {
                            ln.isEMP = true;
                            ln.weaponCoolTime = Time.time + 10f;

                        }
                        else if (GameData.isPVPMode > 0 && data.shipType == StarShipType.ShipSupport)
                        {
                            ln.isCloaking = true;
                            ln.weaponCoolTime = Time.time + 10f;
                        }

                        ln.SettingLauncher(0);
                    }

            }

            #endregion //기체무기
        }
        // A fleet that the data manager reports as using an observer turns on the radar skill.
        if(sfdManager.GetUseObserver())
        {
            sfdManager.isRadarSkill = true;

        }
        // Recomputes the bounds and collider from the registered ships, then snaps the anchor at
        // once instead of letting Update ease it there.
        UpdateCenterPos();
		parent.localPosition = toPositoin;
    }

    /// <summary>
    /// Maps repair ship ids to ranks 2 to 5. Any other id, including "s-repair-01", gets rank 1.
    /// </summary>
    private int GetRepairRank(string name)
    {
        switch(name)
        {
            case "s-repair-02":
                return 2;
            case "s-repair-03":
                return 3;
            case "s-repair-04":
                return 4;
            case "s-repair-05":
                return 5;
            default:
                return 1;
        }
        
    }


    /// <summary>
    /// Expects the model as the first child of obj. In non-alliance fleets every MeshRenderer under
    /// that child, and the child's own renderer, gets a red-tinted copy of its material, cached by
    /// material name so ships share the copies.
    /// </summary>
    public void SetMaterialEnemy(GameObject obj)
    {
        if (redMatDict == null)
            redMatDict = new Dictionary<string, Material>();

        if (teamType != DCTeamType.alliance)
        {
            var targmodelf = obj.transform.GetChild(0);
            childMeterials = targmodelf.GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer childMat in childMeterials)
            {
                if (!redMatDict.ContainsKey(childMat.sharedMaterial.name))
                {
                    Material temp = new Material(childMat.sharedMaterial);
                    // Tints through the shader property "_NewColor". A shader without that
                    // property keeps its original look.
                    temp.SetColor("_NewColor", Color.red);

                    redMatDict.Add(childMat.sharedMaterial.name, temp);
                }

                childMat.sharedMaterial = redMatDict[childMat.sharedMaterial.name];
            }

            var parentMesh = targmodelf.GetComponent<MeshRenderer>();
            if (parentMesh != null) {
                if (!redMatDict.ContainsKey(parentMesh.sharedMaterial.name)) {
                    Material temp = new Material(parentMesh.sharedMaterial);
                    temp.SetColor("_NewColor", Color.red);

                    redMatDict.Add(parentMesh.sharedMaterial.name, temp);
                }

                parentMesh.sharedMaterial = redMatDict[parentMesh.sharedMaterial.name];
            }
        }
    }

    /// <summary>
    /// Scans the registered ships' cells, extending each one's footprint by its shipArea: right
    /// along x and down along y. The midpoint of the bounds, times boxSize and negated, becomes the
    /// anchor target, and the collider is resized to the same bounds.
    /// </summary>
    public void UpdateCenterPos()
    {
        var ud = DataClass.Instance.userData;
        // Starts with min above max, so the first ship sets both bounds, as long as its cells lie
        // within plus or minus 10.
        min = new Vector2(10f, 10f);
        max = new Vector2(-10f, -10f);

        SpaceShipDamage ssd = null;
        for (int i = 0; i < sfdManager.GetCount() ; i++)
        {
            ssd = sfdManager.GetTypeFleetShip<SpaceShipDamage>(i);
            if(ssd != null)
            {
                if (min.x > ssd.formationPos.x) min.x = ssd.formationPos.x;
                if (min.y > ssd.formationPos.y - (ssd.shipArea.y - 1)) min.y = ssd.formationPos.y - (ssd.shipArea.y - 1);
                if (max.x < ssd.formationPos.x + (ssd.shipArea.x - 1)) max.x = ssd.formationPos.x + (ssd.shipArea.x - 1);
                if (max.y < ssd.formationPos.y) max.y = ssd.formationPos.y;
            }
        }

        // Example: ships covering x -2 to 0 and y -2 to 1 have centre (-1, -0.5), which gives
        // toPositoin (34, 0, 20).
        toPositoin = new Vector3(((min.x + max.x) / 2f) * -boxSize.x, 0f, ((min.y + max.y) / 2f) * -boxSize.y);

        SetBoxCollider();

    }

    /// <summary>
    /// Three-ship layouts, with the same x rule in each branch. Odd and even indices alternate
    /// rows. The first branch runs 30 percent of the time, the second 42 percent (60 percent of the
    /// remaining 70) and the third 28 percent.
    /// </summary>
    private void MakeFormation_3()
    {
        var eachSize = 0;
        if (UnityEngine.Random.Range(0, 100) < 30)
        {
            for (int i = 0; i < shipDatas.Count; i++)
            {
                if (i > 0)
                {
                    // Widens the step by the previous ship's extra width only, and does not add up
                    // over all earlier ships. Example with widths 1, 2, 1: x = -2, -1, then 0 + 1
                    // = 1.
                    eachSize = ConstData<StarShipConst>.dict[shipDatas[i - 1].shipId].shipArea.x - 1;
                }
                // Even indices sit at shipArea.y - 3 and odd ones at row 1. Example: a depth-1
                // ship at index 0 gets row -2.
                shipDatas[i].formationPos[0] = new IntVector2(-2 + i + eachSize, (i % 2 == 0) ? ConstData<StarShipConst>.dict[shipDatas[i].shipId].shipArea.y - 3 : 1);

            }
        }
        else if (UnityEngine.Random.Range(0, 100) < 60)
        {
            for (int i = 0; i < shipDatas.Count; i++)
            {
                if (i > 0)
                {
                    eachSize = ConstData<StarShipConst>.dict[shipDatas[i - 1].shipId].shipArea.x - 1;
                }

                shipDatas[i].formationPos[0] = new IntVector2(-2 + i + eachSize, (i % 2 == 0) ? 2 : 0);

            }
        }
        else
        {
            for (int i = 0; i < shipDatas.Count; i++)
            {
                if (i > 0)
                {
                    eachSize = ConstData<StarShipConst>.dict[shipDatas[i - 1].shipId].shipArea.x - 1;
                }

                // Even indices get a random row from shipArea.y - 3 up to 2, since the int upper
                // bound excludes 3.
                shipDatas[i].formationPos[0] = new IntVector2(-2 + i + eachSize, (i % 2 == 0) ? UnityEngine.Random.Range(ConstData<StarShipConst>.dict[shipDatas[i].shipId].shipArea.y - 3, 3) : 0);

            }
        }

    }

    /// <summary>
    /// Four-ship layout, also used as the default for other counts. Both branches place ships with
    /// the same alternating rows as the first three-ship pattern.
    /// </summary>
    private void MakeFormation_4()
    {
        var eachSize = 0;
        if (UnityEngine.Random.Range(0, 100) < 30)
        {
            for (int i = 0; i < shipDatas.Count; i++)
            {
                if (i > 0)
                {
                    eachSize = ConstData<StarShipConst>.dict[shipDatas[i - 1].shipId].shipArea.x - 1;
                }
                shipDatas[i].formationPos[0] = new IntVector2(-2 + i + eachSize, (i % 2 == 0) ? ConstData<StarShipConst>.dict[shipDatas[i].shipId].shipArea.y - 3 : 1);
                
            }
        }
        else
        {
            for (int i = 0; i < shipDatas.Count; i++)
            {
                if (i > 0)
                {
                    eachSize = ConstData<StarShipConst>.dict[shipDatas[i - 1].shipId].shipArea.x - 1;
                }

                shipDatas[i].formationPos[0] = new IntVector2(-2 + i + eachSize, (i % 2 == 0) ? ConstData<StarShipConst>.dict[shipDatas[i].shipId].shipArea.y - 3 : 1);
                
            }
        }
    }

    /// <summary>
    /// Five-ship layout, placed with the same x stepping and alternating rows as the four-ship
    /// layout.
    /// </summary>
    private void MakeFormation_5()
    {
        var eachSize = 0;
        if (UnityEngine.Random.Range(0, 100) < 30)
        {
            for (int i = 0; i < shipDatas.Count; i++)
            {
                if (i > 0)
                {
                    eachSize = ConstData<StarShipConst>.dict[shipDatas[i - 1].shipId].shipArea.x - 1;
                }
                shipDatas[i].formationPos[0] = new IntVector2(-2 + i + eachSize, (i % 2 == 0) ? ConstData<StarShipConst>.dict[shipDatas[i].shipId].shipArea.y - 3 : 1);
                
            }
        }
        else
        {
            for (int i = 0; i < shipDatas.Count; i++)
            {
                if (i > 0)
                {
                    eachSize = ConstData<StarShipConst>.dict[shipDatas[i - 1].shipId].shipArea.x - 1;
                }

                shipDatas[i].formationPos[0] = new IntVector2(-2 + i+ eachSize, (i % 2 == 0) ? ConstData<StarShipConst>.dict[shipDatas[i].shipId].shipArea.y - 3 : 1);

            }
        }
    }

    /// <summary>
    /// Picks one id uniformly from the stage's enemy list, which must be non-empty.
    /// </summary>
    private string StageShipID()
    {
        int rn = UnityEngine.Random.Range(0, GameData.currentStageConst.enemyShipIDs.Length);
        return GameData.currentStageConst.enemyShipIDs[rn];
    }

    /// <summary>
    /// With 70 percent odds, or whenever the special pool is empty, it returns a basic laser, pulse
    /// or missile id numbered 01 to 03. Otherwise it draws a category from the pool and removes it.
    /// For example, category 10 gives "s-repair-" plus 01 to 05.
    /// </summary>
    private string RandomShipID()
    {
        string sid = string.Empty;
        int id = 0;

        if (UnityEngine.Random.Range(0, 100) < 70 || specialShipNumber.Count == 0)
        {
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    // "{1:00}" pads the number to two digits, so 1 becomes "01".
                    sid = string.Format("{0}{1:00}", "s-laser-", UnityEngine.Random.Range(1, 4));
                    break;
                case 1:
                    sid = string.Format("{0}{1:00}", "s-pulse-", UnityEngine.Random.Range(1, 4));
                    break;
                case 2:
                    sid = string.Format("{0}{1:00}", "s-missile-", UnityEngine.Random.Range(1, 4));
                    break;
                default:
                    break;
            }
        }
        else
        {
            id = UnityEngine.Random.Range(0, specialShipNumber.Count);

            switch (specialShipNumber[id])
            {
                case 0:
                    sid = string.Format("{0}{1:00}", "s-laser-a", UnityEngine.Random.Range(4, 6));
                    break;
                case 1:
                    sid = string.Format("{0}{1:00}", "s-laser-d", UnityEngine.Random.Range(4, 6));
                    break;
                case 2:
                    sid = string.Format("{0}{1:00}", "s-pulse-a", UnityEngine.Random.Range(4, 6));
                    break;
                case 3:
                    sid = string.Format("{0}{1:00}", "s-pulse-d", UnityEngine.Random.Range(4, 6));
                    break;
                case 4:
                    sid = string.Format("{0}{1:00}", "s-missile-a", UnityEngine.Random.Range(4, 6));
                    break;
                case 5:
                    sid = string.Format("{0}{1:00}", "s-missile-d", UnityEngine.Random.Range(4, 6));
                    break;
                case 6:
                    sid = string.Format("{0}{1:00}", "s-ion-", UnityEngine.Random.Range(1, 4));
                    break;
                case 7:
                    sid = string.Format("{0}{1:00}", "s-emp-", UnityEngine.Random.Range(1, 4));
                    break;
                case 8:
                    sid = string.Format("{0}{1:00}", "s-nuclear-", UnityEngine.Random.Range(1, 4));
                    break;
                case 9:
                    sid = string.Format("{0}{1:00}", "s-observer-", UnityEngine.Random.Range(1, 4));
                    break;
                case 10:
                    sid = string.Format("{0}{1:00}", "s-repair-", UnityEngine.Random.Range(1, 6));
                    break;
                case 11:
                    sid = string.Format("{0}{1:00}", "s-support-", UnityEngine.Random.Range(1, 6));
                    break;
                default:
                    break;
            }
            specialShipNumber.RemoveAt(id);
        }

        return sid;
    }

	float BaseTarget(float delta)
	{		
		var shipAngle = Quaternion.Angle(rollRotation, myTf.rotation);
		progressTime = shipAngle / angleforce;
		// Slerp by delta / (angle / angleforce), which turns about angleforce degrees per second.
		// Example: 90 degrees left, angleforce 50 and delta 0.02 give t = 0.011, roughly one
		// degree this frame.
		myTf.rotation = Quaternion.Slerp(myTf.rotation, rollRotation, delta / progressTime);

		return shipAngle;
	}

    /// <summary>
    /// Aims straight at target with yaw only and returns the angle still to turn, which Update
    /// stores for FixedUpdate's 40-degree thrust check.
    /// </summary>
    float LookAtTarget(float delta)
    {

        rollRotation = Quaternion.LookRotation(target.position - myTf.position, Vector3.up);
        rollRotation.eulerAngles = new Vector3(0f, rollRotation.eulerAngles.y, 0f);

        var shipAngle = Quaternion.Angle(rollRotation, myTf.rotation);
        progressTime = shipAngle / angleforce;

        myTf.rotation = Quaternion.Slerp(myTf.rotation, rollRotation, delta / progressTime);

        return shipAngle;
    }

    float LookAtProtectTarget(float delta)
    {
        rollRotation = Quaternion.LookRotation(protectTarget.position - myTf.position, Vector3.up);
        rollRotation.eulerAngles = new Vector3(0f, rollRotation.eulerAngles.y, 0f);

        var shipAngle = Quaternion.Angle(rollRotation, myTf.rotation);
        progressTime = shipAngle / angleforce;

        myTf.rotation = Quaternion.Slerp(myTf.rotation, rollRotation, delta / progressTime);

        return shipAngle;
    }

    float LookAtTarget90(float delta)
    {
        rollRotation = Quaternion.LookRotation(target.position - myTf.position, Vector3.up);
        // Offsets the heading 75 degrees to the side chosen by rightAngle, so the fleet flies past
        // and around the target instead of into it.
        rollRotation.eulerAngles = new Vector3(0f, rollRotation.eulerAngles.y + 75 * rightAngle, 0f);

        var shipAngle = Quaternion.Angle(rollRotation, myTf.rotation);
        progressTime = shipAngle / angleforce;

        // Under 5 degrees it snaps to the heading rather than slerping the last small gap.
        if (shipAngle < 5f)
        {
            myTf.rotation = rollRotation;
        }
        else {
             myTf.rotation = Quaternion.Slerp(myTf.rotation, rollRotation, delta / progressTime);
        }

        return shipAngle;
    }

    /// <summary>
    /// Orbit variant for protectTarget, with the same 75-degree offset and 5-degree snap as
    /// LookAtTarget90.
    /// </summary>
    float LookAtProtectTarget90(float delta)
    {
        rollRotation = Quaternion.LookRotation(protectTarget.position - myTf.position, Vector3.up);
        rollRotation.eulerAngles = new Vector3(0f, rollRotation.eulerAngles.y + 75 * rightAngle, 0f);

        var shipAngle = Quaternion.Angle(rollRotation, myTf.rotation);
        progressTime = shipAngle / angleforce;

        if (shipAngle < 5f)
        {
            myTf.rotation = rollRotation;
        }
        else
        {
            myTf.rotation = Quaternion.Slerp(myTf.rotation, rollRotation, delta / progressTime);
        }

        return shipAngle;
    }

    /// <summary>
    /// Faces directly away from target, with pitch included, using angleforce * delta as the Slerp
    /// fraction instead of the angle-based rate used by the other turns.
    /// </summary>
    void LookAtTarget180(float delta)
    {
        rollRotation = Quaternion.LookRotation(myTf.position - target.position, Vector3.up);
        myTf.rotation = Quaternion.Slerp(myTf.rotation, rollRotation, angleforce * delta);
    }

    void BTypeMove()
    {
        // A constant force along the heading each physics step. The drag of 1 set in Awake is what
        // limits the resulting speed.
        myBody.AddForce(myTf.forward * moveforce * ((isBoost) ? boostMultiplier : 1f));
        
    }

    /// <summary>
    /// Steering follows tf's parent, while every registered launcher locks on to tf itself. Passing
    /// null clears target and sends null to every launcher.
    /// </summary>
    public void AttackOnOff(Transform tf = null)
    {
        Launcher ln = null;

        if(tf == null) target  = null;
        else target = tf.parent;
        
        for (int i = 0; i < sfdManager.GetCount(); i++)
        {
            ln = sfdManager.GetFleetShipInChildren<Launcher>(i);
            if (ln != null)
            {
                ln.Lock_on(tf);
            }
        }
    }

    /// <summary>
    /// Gates both Update and FixedUpdate, so false stops turning, anchor easing and thrust
    /// together.
    /// </summary>
    public void SetMoveOnOff(bool b)
    {
        isMove = b;
    }

    private void SetBoxCollider()
    {
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();

        if (bc == null)
        {
            bc = gameObject.AddComponent<BoxCollider>();
            // Created as a trigger, and only when no BoxCollider exists yet. Later calls only
            // resize it.
            bc.isTrigger = true;
        }

        // One cell larger than the span on each axis, at a fixed height of 30. Example: min.x -2
        // and max.x 0 give a width of 3 * 34 = 102.
        bc.size = new Vector3((Mathf.Abs(min.x - max.x) + 1f) * boxSize.x, 30f, (Mathf.Abs(min.y - max.y) + 1f) * boxSize.y);
    }

    /// <summary>
    /// Returns a random stat multiplier that shifts by the PVP win count times the interval, with
    /// floors of 0.5 and 0.6. Example: a shift of -0.4 gives a range of 0.5 to 0.6.
    /// </summary>
    private float PVPCorrectionAtkState()
    {
        float btmAdd = (GameData.correctionPVPWinCount) * AppData.Instance.winAddStatsInterval;
        return UnityEngine.Random.Range(Mathf.Max(0.8f + btmAdd, 0.5f), Mathf.Max(1f + btmAdd, 0.6f));
    }
}
