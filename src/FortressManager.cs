/*
 * Runs a capturable fortress. SetFortress and SetFortressDefenseType switch between a defensive
 * variant (type > 0: selectDefense, turrets, its own SpaceShipDamage) and a plain one (type 0:
 * support collider and fortressObj's SpaceShipDamage). They also set the map marker type, turn
 * turret attacks off and tint the fortress white. CheckTryHaking returns a code for whether a hack
 * is allowed. SuccessHacking records the new owner, restarts the protection timer, hands the
 * turrets to the owner, recolours the fortress and, for a plain fortress taken by "PlayerShip",
 * drops a loot box. normalisedHackingTime reports how much of the protection window has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FortressManager : MonoBehaviour
{
    public GameObject selectDefense;
    public GameObject fortressObj;
    public ShipMatManager matManager;
    public List<StarShipDropItem> dropItems;

    /// <summary>
    /// 0 is a plain fortress. 1 and 2 are defensive, and type 2 also gets a health bar and the
    /// damage ID "fortress".
    /// </summary>
    public int fortressType;

    public string ID;
    public string UID;
    public DCTeamType teamType;
    public GameObject healthPointer;
    public Transform[] vulcanTF;
    public GameObject supportCollierObj;

    public string currentProprietorID;
    /// <summary>
    /// Ids that have captured this fortress. For type 0 they block a repeat capture (code 3).
    /// Cleared on every setup.
    /// </summary>
    private List<string> hackingSuccessID = new List<string>();
    public float hackingProtectionTime;
    public float hackingClearTime;

    public SpaceShipDamage fortressSSD;

    void Awake()
    {
        // Starts a 30-second window at load, so CheckTryHaking returns 2 for anyone but the owner
        // until it runs out.
        hackingProtectionTime = Time.time;
        hackingClearTime = 30f;
    }

    void Update()
    {

    }

    public void SetFortressDefenseType(int type)
    {
        fortressType = type;
        hackingSuccessID.Clear();

        if (type > 0)
        {
            TrackingPointForMap tpForMap = GetComponent<TrackingPointForMap>();
            // Type 1 is cast from the value 102 and other positive types from 100.
            tpForMap.pointType = (TrackingPointForMap.PointType)(type == 1 ? 102 : 100);
            selectDefense.SetActive(true);
            supportCollierObj.SetActive(false);
        }
        else
        {
            TrackingPointForMap tpForMap = GetComponent<TrackingPointForMap>();
            tpForMap.pointType = TrackingPointForMap.PointType.fortress;
            selectDefense.SetActive(false);
            supportCollierObj.SetActive(true);
        }
        matManager.ChangeOriginalMatToColor("white", true);
        // Turrets stay unable to attack until SuccessHacking enables them.
        AttackPossible(false);
    }

    public void SetFortress(string id, DCTeamType team, int type, float atk, float hp)
    {
        fortressType = type;
        hackingSuccessID.Clear();
        ID = id;
        teamType = team;

        if (type > 0)
        {
            TrackingPointForMap tpForMap = GetComponent<TrackingPointForMap>();
            tpForMap.pointType = (TrackingPointForMap.PointType)(type == 1 ? 102 : 100);
            selectDefense.SetActive(true);
            supportCollierObj.SetActive(false);
            for (int i = 0; i < vulcanTF.Length; i++)
            {
                VulcanLauncher vtLauncher = vulcanTF[i].GetComponent<VulcanLauncher>();
                vtLauncher.ID = ID;
                vtLauncher.teamType = teamType;
                vtLauncher.atk = (int)atk;
                TargetterFortress ttFort = vulcanTF[i].GetComponent<TargetterFortress>();
                ttFort.ID = ID;
                ttFort.teamType = teamType;
            }
            fortressSSD = selectDefense.GetComponent<SpaceShipDamage>();
            // Type 2 reports damage under the shared ID "fortress", while UID keeps the given id.
            fortressSSD.ID = type == 2 ? "fortress" : ID;
            fortressSSD.UID = ID;
            fortressSSD.teamType = teamType;
            fortressSSD.FullHealthNShield(hp, 0);
        }
        else
        {
            TrackingPointForMap tpForMap = GetComponent<TrackingPointForMap>();
            tpForMap.pointType = TrackingPointForMap.PointType.fortress;
            supportCollierObj.SetActive(true);
            selectDefense.SetActive(false);
            fortressSSD = fortressObj.GetComponent<SpaceShipDamage>();
            fortressSSD.ID = ID;
            fortressSSD.UID = ID;
            fortressSSD.teamType = teamType;
            fortressSSD.FullHealthNShield(hp, 0);
        }

        if (type == 2)
        {
            // Found lazily under the child path "point/hpPoint" when not set.
            if (healthPointer == null) healthPointer = transform.Find("point/hpPoint").gameObject;
            var gameobj = DCResourceProvider.InstancePrefab("defHealth", healthPointer);
            gameobj.transform.localPosition = new Vector3(0, 0, 0);
            gameobj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            gameobj.GetComponent<HealthBar>().AssignDamageable(fortressSSD);
        }
    }

    /// <summary>
    /// Returns 0 when id already owns it or, for a defensive type, shares its team. It returns 2
    /// while the protection window is running, 3 when a plain fortress was already captured by id,
    /// and 1 otherwise. Ownership is checked first, so the owner gets 0 even inside the window.
    /// </summary>
    public int CheckTryHaking(string id, DCTeamType team)
    {
        if (currentProprietorID.Equals(id))
            return 0;//이미 내 프라퍼티

        if (normalisedHackingTime < 1)
            return 2;//점거중

        if (fortressType == 0)
        {
            for (int i = 0; i < hackingSuccessID.Count; i++)
            {
                if (hackingSuccessID[i].Equals(id))
                    return 3;
            }
        }
        else
        {
            // A team of none never counts as a match.
            if (teamType != DCTeamType.none && teamType == team)
                return 0;
        }

        return 1;
    }

    public void SuccessHacking(string id, DCTeamType team, float protectTime)
    {
        // Added without a duplicate check; CheckTryHaking only needs to find one match.
        hackingSuccessID.Add(id);
        teamType = team;
        currentProprietorID = id;
        // Restarts the window with the caller's length, so the new owner is protected for
        // protectTime seconds.
        hackingProtectionTime = Time.time;
        hackingClearTime = protectTime;
        SetVulcanID(id, team);
        AttackPossible(true);
        // Blue when taken by "PlayerShip" or an alliance team, red otherwise.
        matManager.ChangeOriginalMatToColor(id.Equals("PlayerShip") || team == DCTeamType.alliance ? "blue" : "red", true);

        if (fortressType == 0 && id.Equals("PlayerShip"))
        {
            //lost resource box hacking
            var obj = PoolManagerUtility.Spawn("item", DCResourceProvider.Load<GameObject>("item-bigBox"), transform.position, Quaternion.identity, null, false);
            var container = obj.GetComponent<DropBoxContainer>();
            container.InitItemBox(dropItems);
        }
    }

    public float normalisedHackingTime
    {
        get
        {
            // A zero length is logged and replaced with 1 in the field itself, avoiding a division
            // by zero.
            if (Mathf.Abs(hackingClearTime) <= Mathf.Epsilon)
            {
                Debug.LogError("hackingClearTime is 0");
                hackingClearTime = 1;
            }
            // For example, a window started at 100 with length 30 reads 0.5 at time 115 and stays
            // at 1 from 130 on.
            return Mathf.Clamp(((Time.time - hackingProtectionTime) / hackingClearTime), 0, 1);
        }
    }

    private void SetVulcanID(string id, DCTeamType team)
    {
        for (int i = 0; i < vulcanTF.Length; i++)
        {
            TargetterFortress ttFort = vulcanTF[i].GetComponent<TargetterFortress>();
            ttFort.ID = id;
            ttFort.teamType = team;
            // Firing stops after retargeting, so turrets do not keep shooting at their previous
            // targets.
            ttFort.StopFire();
        }
    }

    private void AttackPossible(bool b)
    {
        for (int i = 0; i < vulcanTF.Length; i++)
        {
            TargetterFortress ttFort = vulcanTF[i].GetComponent<TargetterFortress>();
            ttFort.AttackPossible(b);
        }
    }
}
