using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the fleets of a battle and keeps them, on the CosmicRuler object. The player's fleet
/// ("PlayerShip", built by FleetFormation from the player's current formation) is
/// spaceShipList[0]; the AI fleets follow (AIManager builds their ships from StarShipConst), each
/// also kept under its team. A fleet prefab in playerFleetPrefab/aiFleetPrefab is used when set,
/// otherwise a blank fleet object is built with what the battle code reads on it: the "anchor"
/// child the ships hang under, SpaceFleetDataManager, the controller (FleetFormation and
/// BattleShipController, or AIManager), a Targetter child with its search trigger, and for AI
/// fleets a minimap point. When a fleet is removed the ship counts of GameData go down and
/// onShipDestroy tells CosmicRuler, which asks CheckAllShipClear whether the other side is gone.
/// </summary>
public class SpaceShipMaker : MonoBehaviour
{
    public const string playerFleetName = "PlayerShip";

    /// <summary>
    /// Player fleet first, then the AI fleets in the order they were made.
    /// </summary>
    public List<Transform> spaceShipList = new List<Transform>();
    /// <summary>
    /// The stage's fixed fleets (StageConst.spaceFleetInfo) by id; a destroyed one is set to null.
    /// </summary>
    public Dictionary<string, Transform> specShipDic = new Dictionary<string, Transform>();
    public Action onShipDestroy;

    /// <summary>
    /// Room one fleet takes on the ring PlaceShip puts the fleets on, in world units along the
    /// ring; CosmicRuler sizes the field from it too.
    /// </summary>
    public float shipDeltadis = 800f;

    public GameObject playerFleetPrefab;
    public GameObject aiFleetPrefab;

    private Transform mainShip;
    private Dictionary<Transform, DCTeamType> teamOfShip = new Dictionary<Transform, DCTeamType>();
    private Dictionary<DCTeamType, List<Transform>> teamShipDic = new Dictionary<DCTeamType, List<Transform>>();
    private Dictionary<string, int> nameCount = new Dictionary<string, int>();

    public void ClearShipList()
    {
        spaceShipList.Clear();
        specShipDic.Clear();
        teamOfShip.Clear();
        teamShipDic.Clear();
        nameCount.Clear();
        mainShip = null;
    }

    /// <summary>
    /// Makes the player's fleet on side team; its ships are built from the current formation when
    /// FleetFormation starts.
    /// </summary>
    public void MakePlayerShip(DCTeamType team)
    {
        GameObject fleetObj = NewFleetObject(playerFleetPrefab, playerFleetName);
        Transform fleet = fleetObj.transform;
        Transform anchor = GetAnchor(fleet);

        SpaceFleetDataManager sfdm = Ensure<SpaceFleetDataManager>(fleetObj);
        sfdm.ID = playerFleetName;
        sfdm.teamType = team;

        FleetFormation formation = Ensure<FleetFormation>(fleetObj);
        formation.teamType = team;
        formation.parent = anchor;

        BattleShipController controller = Ensure<BattleShipController>(fleetObj);

        Targetter targetter = GetTargetter(fleet);
        targetter.ID = playerFleetName;
        targetter.teamType = team;
        targetter.spaceFleetObj = fleet;
        targetter.shipController = controller;

        mainShip = fleet;
        spaceShipList.Insert(0, fleet);
        teamOfShip[fleet] = team;
        // Registered at once; BattleShipController sets the same when it starts.
        GameData.playerFleet = fleet;
    }

    /// <summary>
    /// The side the player's fleet locks on from: ships of another side, or of the none side, are
    /// its targets. The player's own ships keep the side MakePlayerShip gave them.
    /// </summary>
    public void SetTargetter(DCTeamType team)
    {
        if (mainShip == null)
            return;
        Targetter targetter = mainShip.GetComponentInChildren<Targetter>();
        if (targetter != null)
            targetter.teamType = team;
    }

    /// <summary>
    /// Places the player's fleet at pos, facing the battlefield centre.
    /// </summary>
    public void SetPlaceMainShips(Vector3 pos)
    {
        if (mainShip == null)
            return;
        PlaceAt(mainShip, pos);
    }

    /// <summary>
    /// Makes count AI fleets on side team, named name01, name02... so each fleet has its own ID.
    /// The first fleets of the other side (not alliance) are the stage's fixed fleets, named by
    /// their id. With isBox each fleet takes the next free cell of CosmicRuler.shipPositionList at
    /// once; otherwise the fleets wait at the centre for PlaceShip.
    /// </summary>
    public void MakeShip(int count, DCTeamType team, string name, bool isBox)
    {
        StageConst stage = GameData.currentStageConst;
        int specNum = 0;
        if (team != DCTeamType.alliance && GameData.isPVPMode == 0 && stage != null && stage.spaceFleetInfo != null)
            specNum = stage.spaceFleetInfo.Length;

        for (int i = 0; i < count; i++)
        {
            string specId = null;
            if (i < specNum && !specShipDic.ContainsKey(stage.spaceFleetInfo[i].id))
                specId = stage.spaceFleetInfo[i].id;

            string fleetName = specId ?? NextName(name);
            Transform fleet = MakeAIFleet(fleetName, team);
            AIManager aim = fleet.GetComponent<AIManager>();

            if (specId != null)
            {
                aim.CreateShip(specId);
                specShipDic[specId] = fleet;
            }
            else
            {
                aim.CreateShip();
            }

            spaceShipList.Add(fleet);
            teamOfShip[fleet] = team;
            GetTeamList(team).Add(fleet);

            if (isBox)
                BoxPlace(fleet);
        }
    }

    /// <summary>
    /// Puts every AI fleet on a ring around the battlefield centre, facing in. The ring's length
    /// gives each fleet of the stage (player included) shipDeltadis; the player's slot is left free.
    /// </summary>
    public void PlaceShip()
    {
        List<Transform> others = GetAIShips();
        int slots = others.Count + 1;
        if (GameData.currentStageConst != null)
            slots = Mathf.Max(slots, GameData.currentStageConst.GetTotalShipCount());

        float radius = slots * shipDeltadis / (2f * Mathf.PI);
        for (int i = 0; i < others.Count; i++)
        {
            float angle = (i + 1) * 2f * Mathf.PI / slots;
            Vector3 pos = transform.position + new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)) * radius;
            PlaceAt(others[i], pos);
        }
    }

    /// <summary>
    /// Puts every AI fleet on the next free cell of CosmicRuler.shipPositionList.
    /// </summary>
    public void BoxPlaceShip()
    {
        List<Transform> others = GetAIShips();
        for (int i = 0; i < others.Count; i++)
        {
            BoxPlace(others[i]);
        }
    }

    /// <summary>
    /// Stops (false) or resumes (true) the moving and targeting of every AI fleet.
    /// </summary>
    public void AllAIShipSetActive(bool b)
    {
        List<Transform> others = GetAIShips();
        for (int i = 0; i < others.Count; i++)
        {
            AIManager aim = others[i].GetComponent<AIManager>();
            if (aim != null)
                aim.SetMoveOnOff(b);

            Targetter targetter = others[i].GetComponentInChildren<Targetter>();
            if (targetter != null)
                targetter.SetAttackOnOff(b);
        }
    }

    /// <summary>
    /// AI fleets left on side team; the player's fleet is not counted.
    /// </summary>
    public int GetShipCountAtTeam(DCTeamType team)
    {
        List<Transform> list;
        if (!teamShipDic.TryGetValue(team, out list))
            return 0;

        int count = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
                count++;
        }
        return count;
    }

    /// <summary>
    /// True when no AI fleet hostile to the player is left: none of another side, and none of the
    /// none side (which fights everyone).
    /// </summary>
    public bool CheckAllShipClear()
    {
        DCTeamType mainTeam = DCTeamType.none;
        if (mainShip != null)
            teamOfShip.TryGetValue(mainShip, out mainTeam);

        List<Transform> others = GetAIShips();
        for (int i = 0; i < others.Count; i++)
        {
            DCTeamType team = teamOfShip[others[i]];
            if (mainTeam == DCTeamType.none || team == DCTeamType.none || team != mainTeam)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Takes a destroyed fleet out of the lists (a transform that is not in them, like a
    /// fortress, changes nothing there); a removed AI fleet lowers GameData's ship counts. Then
    /// onShipDestroy is raised in every case, so the goals are checked again.
    /// </summary>
    public void RemoveShipList(Transform tf, DCTeamType team)
    {
        if (tf != null && spaceShipList.Remove(tf))
        {
            DCTeamType listedTeam;
            if (teamOfShip.TryGetValue(tf, out listedTeam))
                team = listedTeam;
            teamOfShip.Remove(tf);

            foreach (List<Transform> list in teamShipDic.Values)
                list.Remove(tf);

            List<string> keys = new List<string>(specShipDic.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                if (specShipDic[keys[i]] == tf)
                    specShipDic[keys[i]] = null;
            }

            if (tf == mainShip)
            {
                mainShip = null;
            }
            else
            {
                // The counts do not go below zero (survival stages make more none fleets than
                // the enemy count they start from).
                GameData.currentStageShip.Val = Mathf.Max(GameData.currentStageShip.Val - 1, 0);
                if (team == DCTeamType.alliance)
                    GameData.currentAllianceShip.Val = Mathf.Max(GameData.currentAllianceShip.Val - 1, 0);
                else
                    GameData.currentEnemyShip.Val = Mathf.Max(GameData.currentEnemyShip.Val - 1, 0);
            }
        }

        if (onShipDestroy != null)
            onShipDestroy();
    }

    // ---- making ---------------------------------------------------------------------------------

    Transform MakeAIFleet(string fleetName, DCTeamType team)
    {
        GameObject fleetObj = NewFleetObject(aiFleetPrefab, fleetName);
        Transform fleet = fleetObj.transform;
        fleet.position = transform.position;
        GetAnchor(fleet);

        // AIManager reads the anchor and SpaceFleetDataManager when it wakes.
        SpaceFleetDataManager sfdm = Ensure<SpaceFleetDataManager>(fleetObj);
        sfdm.ID = fleetName;
        sfdm.teamType = team;

        AIManager aim = Ensure<AIManager>(fleetObj);
        aim.teamType = team;
        aim.baseArea = transform.position;

        Targetter targetter = GetTargetter(fleet);
        targetter.ID = fleetName;
        targetter.teamType = team;
        targetter.spaceFleetObj = fleet;
        aim.targetter = targetter;

        TrackingPointForMap point = Ensure<TrackingPointForMap>(fleetObj);
        point.pointType = team == DCTeamType.alliance ? TrackingPointForMap.PointType.ally : TrackingPointForMap.PointType.enemy;

        return fleet;
    }

    GameObject NewFleetObject(GameObject prefab, string fleetName)
    {
        GameObject fleetObj = prefab != null ? Instantiate(prefab) : new GameObject(fleetName);
        // Ship IDs are taken from the fleet object's name.
        fleetObj.name = fleetName;
        fleetObj.transform.position = transform.position;
        return fleetObj;
    }

    static Transform GetAnchor(Transform fleet)
    {
        Transform anchor = fleet.Find("anchor");
        if (anchor == null)
        {
            anchor = new GameObject("anchor").transform;
            anchor.SetParent(fleet, false);
        }
        return anchor;
    }

    /// <summary>
    /// The fleet's Targetter, made on a "targetter" child with a search trigger of its range when
    /// the fleet has none. It locks on what enters the trigger (circular search).
    /// </summary>
    static Targetter GetTargetter(Transform fleet)
    {
        Targetter targetter = fleet.GetComponentInChildren<Targetter>(true);
        if (targetter != null)
            return targetter;

        GameObject obj = new GameObject("targetter");
        obj.layer = LayerMask.NameToLayer("Ignore Raycast");
        obj.transform.SetParent(fleet, false);

        targetter = obj.AddComponent<Targetter>();
        targetter.searchType = Targetter.SearchType.circular;
        targetter.mask = LayerMask.GetMask("Shootable", "Block");

        SphereCollider trigger = obj.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = targetter.searchDis;
        return targetter;
    }

    static T Ensure<T>(GameObject obj) where T : Component
    {
        T component = obj.GetComponent<T>();
        if (component == null)
            component = obj.AddComponent<T>();
        return component;
    }

    string NextName(string name)
    {
        int num;
        nameCount.TryGetValue(name, out num);
        num++;
        nameCount[name] = num;
        return string.Format("{0}{1:00}", name, num);
    }

    List<Transform> GetTeamList(DCTeamType team)
    {
        List<Transform> list;
        if (!teamShipDic.TryGetValue(team, out list))
        {
            list = new List<Transform>();
            teamShipDic.Add(team, list);
        }
        return list;
    }

    // The AI fleets still there, in list order.
    List<Transform> GetAIShips()
    {
        List<Transform> others = new List<Transform>();
        for (int i = 0; i < spaceShipList.Count; i++)
        {
            if (spaceShipList[i] != null && spaceShipList[i] != mainShip)
                others.Add(spaceShipList[i]);
        }
        return others;
    }

    // ---- placing --------------------------------------------------------------------------------

    void BoxPlace(Transform fleet)
    {
        CosmicRuler ruler = CosmicRuler.Instance;
        if (ruler == null || ruler.shipPositionList.Count == 0)
            return;

        // The player's side fills its row from the front; the enemy team takes the other side's row from the back.
        int cell = teamOfShip[fleet] == DCTeamType.enemy ? ruler.shipPositionList.Count - 1 : 0;
        PlaceAt(fleet, ruler.shipPositionList[cell]);
        ruler.shipPositionList.RemoveAt(cell);
    }

    void PlaceAt(Transform fleet, Vector3 pos)
    {
        fleet.position = pos;

        Vector3 toCentre = transform.position - pos;
        toCentre.y = 0f;
        if (toCentre.sqrMagnitude > 0.01f)
            fleet.rotation = Quaternion.LookRotation(toCentre, Vector3.up);

        Rigidbody body = fleet.GetComponent<Rigidbody>();
        if (body != null)
            body.velocity = Vector3.zero;
    }
}
