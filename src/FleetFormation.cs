/*
 * Builds the player's fleet from user data. Each ship that has a slot in the current formation and
 * is in Standby is instantiated under parent and placed on a grid of 34×40 cells. It is then given
 * an engine, damage component, health bar, kinematic rigidbody, a launcher or repair unit, and an
 * optional turret add-on. Every ship is registered with SpaceFleetDataManager. UpdateCenterPos
 * then reads those ships back to find the occupied cell bounds, the offset that centres them and
 * the BoxCollider size, and Update eases parent toward that offset each frame.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class FleetFormation : MonoBehaviour {

    [HideInInspector]
    public DCTeamType teamType;
    /// <summary>
    /// Reassigned in Start from the same GameObject, replacing any inspector value.
    /// </summary>
    public SpaceFleetDataManager sfdManager;
    public Transform parent;
    public Vector2 min;
    public Vector2 max;
    /// <summary>
    /// Target local position for parent, set by UpdateCenterPos and approached in Update.
    /// </summary>
    public Vector3 toPositoin;
    /// <summary>
    /// Width (local x) and depth (local z) of one formation cell in parent space.
    /// </summary>
    private Vector2 boxSize = new Vector2(34, 40);

    // Use this for initialization
    void Start () {
        sfdManager = GetComponent<SpaceFleetDataManager>();
        // The current fleet number is the index into every ship's formationPos.
        UpdateFormation(DataClass.Instance.userData.currentFleetNum.Val);
    }
	
	// Update is called once per frame
	void Update () {
        // With Time.deltaTime as t, each frame covers that fraction of the remaining gap (about
        // 1/60 at 60 fps), so parent slows as it nears the target and does not land on it exactly.
        parent.localPosition = Vector3.Lerp(parent.localPosition, toPositoin, Time.deltaTime);
    }

    public void Resurrection()
    {
        UpdateFormation(DataClass.Instance.userData.currentFleetNum.Val);
        // Rebuilds the formation, then makes the fleet invincible for 5 seconds.
        sfdManager.ActivatedInvincibility(5f);
    }

    void UpdateFormation(int formationNum)
    {
        UserData userData = DataClass.Instance.userData;
        float x, y;
        // Counts placed ships to stagger their insert animations: 1 s, 1.2 s, 1.4 s and so on.
        float origin = 0;
        // Running sum of whole radar magnitudes, clamped into GameData.radarLevel after the loop.
        int grad = 0;
        for (int i = 0; i < userData.shipList.Count; i++)
        {
            // Ships with no slot in this formation or not alive (in Standby) are skipped entirely,
            // and they also add nothing to the radar total.
            if (userData.shipList[i].formationPos[formationNum] != IntVector2.noPoint && userData.shipList[i].state == ShipState.Standby)
            {
                StarShipConst sConst = ConstData<StarShipConst>.dict[userData.shipList[i].shipId];
                GameObject shipObj = Object.Instantiate(sConst.shipPrefabRsc.Load(null) as GameObject);
                shipObj.transform.SetParentAndReset(parent, false, false);
                // A ship wider than one cell is shifted by half its extra width. For a 2-wide ship
                // at x 1: 1*34 + 34/2 = 51, centring it over cells 1 and 2. The depth offset is
                // subtracted because a ship extends toward lower y, matching the bounds in
                // UpdateCenterPos. For a 2-deep ship at y 3: 120 - 20 = 100.
                x = userData.shipList[i].formationPos[formationNum].x * boxSize.x + ((sConst.shipArea.x - 1) * boxSize.x) / 2f;
                y = userData.shipList[i].formationPos[formationNum].y * boxSize.y - ((sConst.shipArea.y - 1) * boxSize.y) / 2f;
                // Grid y maps to local z; the fleet lies flat in the x–z plane.
                shipObj.transform.localPosition = new Vector3(x, 0, y);
                shipObj.transform.localScale = new Vector3(40, 40, 40);
                shipObj.transform.SetLayerRrecursively("Shootable");
                shipObj.AddComponent<PlayerShipMatManage>();
                shipObj.AddComponent<InsertOutAnim>().InsertPlay(1 + origin++ * 0.2f);

                // Ships whose prefab has a "trail" child get a blue trail there. Others get a
                // "shipPos" object under the ship root.
                var trail = shipObj.transform.Find("trail");
                if (trail != null)
                {
                    var trailObj = ((GameObject)Object.Instantiate(DCResourceProvider.Load<GameObject>("shipTrail"))).transform;
                    trailObj.SetParentAndReset(trail, true);
                    var trans = trailObj.GetComponent<TrailRenderer>();
                    trans.startColor = Color.blue;
                    trans.endColor = Color.blue;
                }
                else
                {
                    var posObj = ((GameObject)Object.Instantiate(DCResourceProvider.Load<GameObject>("shipPos"))).transform;
                    posObj.SetParentAndReset(shipObj.transform, true);
                }

                EngineControl engine = shipObj.AddComponent<EngineControl>();
                engine.SettingThruster(userData.shipList[i].thrusterList);

                var tiltCon = shipObj.AddComponent<TiltControl>();

                var damage = shipObj.AddComponent<SpaceShipDamage>();
                damage.ID = gameObject.name;
                damage.shipId = userData.shipList[i].shipId;
                damage.UID = userData.shipList[i].shipUId;
                damage.shipNO = i;
                damage.formationPos = userData.shipList[i].formationPos[formationNum];
                damage.shipArea = sConst.shipArea;
                damage.SetSpaceFleetData(GetComponent<SpaceFleetDataManager>());
                damage.teamType = teamType;
                damage.def = userData.shipList[i].finalDef;
                // Stores 1 minus def/(def + 100); at def 0 this is 1.
                damage.defRat = 1 - damage.def / (damage.def + 100);
                damage.evade = userData.shipList[i].finalEvade;
                damage.empDef = userData.shipList[i].finalEmpDef;
                damage.ionDef = userData.shipList[i].finalIonDef;
                float shieldBuff = 0;
                // With an addon shield the starting shield is shieldBuff * 50; otherwise it is 0.
                if (userData.shipList[i].CheckAddonShieldList(out shieldBuff))
                    damage.FullHealthNShield(sConst.fullHp, shieldBuff * 50f);
                else
                    damage.FullHealthNShield(sConst.fullHp, 0);

                var healthBarObj = DCResourceProvider.InstancePrefab("health", shipObj);
                healthBarObj.transform.localPosition = new Vector3(0, 0.4f, 0);
                healthBarObj.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                healthBarObj.GetComponent<HealthBar>().AssignDamageable(damage);

                Rigidbody rigidBody = shipObj.AddComponent<Rigidbody>();
                // Kinematic and gravity-free, so physics never moves the ship and its place stays
                // set by the formation transform.
                rigidBody.isKinematic = true;
                rigidBody.useGravity = false;

                // UpdateCenterPos iterates over the ships registered here.
                sfdManager.AddShipData(shipObj.transform);
                if (sConst.shipLauncherPrefabRsc.Load(null) != null)
                {
                    GameObject launcher = UnityEngine.Object.Instantiate(sConst.shipLauncherPrefabRsc.Load(null) as GameObject);
                    launcher.transform.SetParentAndReset(shipObj.transform);
                    if (sConst.shipType == StarShipType.ShipRepair)
                    {
                        RepairMechanic repair = launcher.GetComponent<RepairMechanic>();
                        // Heal value is rank*2 + 3: "s-repair-03" gives 9, and any id not in
                        // GetRepairRank gives 5.
                        repair.SetFleetData(sfdManager, GetRepairRank(sConst.id) * 2 + 3, 1);
                    }
                    else
                    {
                        Launcher lunt = launcher.GetComponent<Launcher>();
                        lunt.Init(gameObject.name, userData.shipList[i].shipUId, userData.shipList[i].finalAtk, teamType, userData.shipList[i].finalAtkSpeed);
                        lunt.SettingLauncher(userData.shipList[i].weaponList);
                    }
                }

                float attackSpeedBuff;
                int titLevel;
                if (userData.shipList[i].CheckAddonTurretList(out titLevel, out attackSpeedBuff))
                {
                    // The turret key is zero-padded, e.g. level 2 reads "p-turret-02". The range
                    // collider radius is level * 100, so 200 in that case.
                    PartsConst partsConst = ConstData<PartsConst>.dict[string.Format("p-turret-{0:00}", titLevel)];
                    GameObject vulcanObj = UnityEngine.Object.Instantiate(partsConst.partsPrefabRsc.Load(null) as GameObject);
                    vulcanObj.GetComponent<SphereCollider>().radius = titLevel * 100;
                    vulcanObj.transform.SetParentAndReset(shipObj.transform, inRot: false);
                    Launcher vulcan = vulcanObj.GetComponent<Launcher>();
                    // attackSpeedBuff is truncated to int and passed in the third Init position,
                    // the one that receives finalAtk in the main launcher call.
                    vulcan.Init(gameObject.name, userData.shipList[i].shipUId, (int)attackSpeedBuff, teamType);
                    vulcan.SettingLauncher(vulcan.atk);
                }

                // Each ship's magnitude is truncated before summing, so 0.9 adds nothing.
                grad += (int)userData.shipList[i].GetRadarMagnitude();
                // Once any ship has "RadarActive" the flag stays true for the rest of the loop.
                if(!sfdManager.isRadarSkill) sfdManager.isRadarSkill = userData.shipList[i].AllCheckSkillsID("RadarActive");
            }
        }
        GameData.radarLevel = Mathf.Clamp(grad, 0, 8);
        UpdateCenterPos();
    }

    /// <summary>
    /// After the delay, sends "CONTINUE" to the current FSM of GameControl if an instance exists.
    /// </summary>
    IEnumerator WaitContinue(float time)
    {
        yield return new WaitForSeconds(time);
        if (GameControl.Instance)
            GameControl.Instance.currentFsm.SendEvent("CONTINUE");
    }

    /// <summary>
    /// "s-repair-02" to "-05" map to ranks 2–5; every other id is rank 1.
    /// </summary>
    int GetRepairRank(string name)
    {
        switch (name)
        {
            case "s-repair-02":
                return 2;
            case "s-repair-03":
                return 3;
            case "s-repair-04":
                return 4;
            case "s-repair-05":
                return 5;
        }
        return 1;
    }

    public void UpdateCenterPos()
    {
        UserData userData = DataClass.Instance.userData;
        // Starting bounds are inverted sentinels. With no SpaceShipDamage found, the centre works
        // out to 0 and the collider spans 21 cells each way (714 × 840).
        min = new Vector2(10, 10);
        max = new Vector2(-10, -10);
        SpaceShipDamage ssd = null;
        for (int i = 0; i < sfdManager.GetCount(); i++)
        {
            ssd = sfdManager.GetTypeFleetShip<SpaceShipDamage>(i);
            if (ssd != null)
            {
                if (min.x > ssd.formationPos.x) min.x = ssd.formationPos.x;
                // A ship covers x through x + (area.x - 1) and y down to y - (area.y - 1), so its
                // lower y bound and upper x bound include its size.
                if (min.y > ssd.formationPos.y - (ssd.shipArea.y - 1)) min.y = ssd.formationPos.y - (ssd.shipArea.y - 1);
                if (max.x < ssd.formationPos.x + (ssd.shipArea.x - 1)) max.x = ssd.formationPos.x + (ssd.shipArea.x - 1);
                if (max.y < ssd.formationPos.y) max.y = ssd.formationPos.y;
            }
        }
        // The bounds centre is negated and scaled, so parent moves the fleet centre to the origin.
        // For example, min (0,-1) and max (2,1) give (-34, 0, 0).
        toPositoin = new Vector3((min.x + max.x) / 2f * -boxSize.x, 0, (min.y + max.y) / 2f * -boxSize.y);
        SetBoxCollider();
    }

    private void SetBoxCollider()
    {
        BoxCollider boxCol = this.gameObject.GetComponent<BoxCollider>();
        if (boxCol == null) boxCol = this.gameObject.AddComponent<BoxCollider>();
        // Cells spanned, counted inclusively, times cell size, with a fixed height of 30. A span
        // of x 0..2 gives 3 * 34 = 102.
        boxCol.size = new Vector3((Mathf.Abs(min.x - max.x) + 1) * boxSize.x, 30, (Mathf.Abs(min.y - max.y) + 1) * boxSize.y);
    }
}
