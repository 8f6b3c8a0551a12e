using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The save game (DataClass.userData), written with BinaryFormatter inside DCFileData.
/// `new UserData()` is a new player; DataInit must run after every load (and for a new player) to
/// rebuild the look-ups that are not saved: StarShipData.dict/buildingDict/buildingCompleteDic,
/// CrewData.dict and the timers, and to start the mining timer.
/// </summary>
[Serializable]
public class UserData
{
    /// <summary>
    /// Progress through one galaxy: completeStage is the number of its stages cleared in order
    /// (the next stage to play is at index completeStage).
    /// </summary>
    [Serializable]
    public class GalaxyData
    {
        public string galaxyId;
        public int completeStage;
    }

    static readonly string[] dayBoostIds = { "dayBoostMine", "dayBoostExp", "dayBoostAtk", "dayBoostDef" };

    /// <summary>Chance in percent that a won stage reveals a mine of each kind.</summary>
    const int mineDiscoverChance = 30;

    public DCString playerUName = new DCString();
    public int serverID;
    public PlayerLevelExp playerLevel = new PlayerLevelExp();

    public DCInt gem = new DCInt(300);
    public DCInt mineral = new DCInt(5000);
    public DCInt gas = new DCInt(2000);
    public DCInt bluePrintB = new DCInt();
    public DCInt bluePrintA = new DCInt();
    public DCInt bluePrintS = new DCInt();

    public TechData techLaser = NewTech();
    public TechData techMissile = NewTech();
    public TechData techPulse = NewTech();
    public TechData techDefense = NewTech();
    public TechData techSpecial = NewTech();

    public List<StarShipData> shipList = new List<StarShipData>();
    /// <summary>Fleet (0..2) shown and sent to battle; it indexes StarShipData.formationPos.</summary>
    public DCInt currentFleetNum = new DCInt();

    public List<CrewData> crewList = new List<CrewData>();
    /// <summary>Recruits on offer (at most nine).</summary>
    public List<CrewData> crewMarketList = new List<CrewData>();
    /// <summary>The next three normal and S-grade recruits, moved to the market on a refill.</summary>
    public List<CrewData> crewMarketNormalStandby = new List<CrewData>();
    public List<CrewData> crewMarketSgradeStandby = new List<CrewData>();
    /// <summary>1 when a free market refill is ready, 0 while its timer runs.</summary>
    public DCInt crewMarketState = new DCInt(1);
    /// <summary>Per training slot: "standby" (free), "" (locked) or the UID of the crew in it.</summary>
    public List<string> trainingSlot = new List<string> { "standby", string.Empty, string.Empty };

    /// <summary>Parts in stock by part id.</summary>
    public Dictionary<string, int> itemCountDict = new Dictionary<string, int>();
    /// <summary>Builds started and not yet finished, by ship or part id (created at 1).</summary>
    public Dictionary<string, int> buildCount = new Dictionary<string, int>();
    /// <summary>Ids of unlocked ships and parts.</summary>
    public List<string> unlockedItemList = new List<string>();

    public ResMineData mineralMineData = new ResMineData(new ResMineData.MineConst { crewOnBoardID = "mine-mineral" });
    public ResMineData gasMineData = new ResMineData(new ResMineData.MineConst
    {
        crewOnBoardID = "mine-gas",
        mineSpeedPerMin = new float[] { 5f, 8f, 11f, 16f, 22f, 30f, 40f, 50f, 65f, 85f },
        capacity = new int[] { 5000, 10000, 20000, 40000, 75000, 150000, 250000, 500000 },
        levelUpCost = new DCCost[] { new DCCost(DCCostType.Mineral, 2000) },
        capacityLevelUpCost = new DCCost[] { new DCCost(DCCostType.Gas, 1000) },
    });

    /// <summary>All the game's timers; TimerBuildRecord works on this list itself.</summary>
    public List<BuildRecordData> buildRecordList = new List<BuildRecordData>();

    public int lastPlayedGalaxy;
    public int lastPlayedStage;
    public int selectedSuvivalMode;
    public int selectedSuvivalField;
    public int selectedTeamBattleMode;
    public int selectedTeamBattleField;
    public DCInt pvpSurvivalScore = new DCInt();
    public DCInt pvpTeamBattleScore = new DCInt();

    public DCInt adRewardsViewCount = new DCInt();
    /// <summary>OLE date of the last free gem reward.</summary>
    public double lastFreeGemTime;
    /// <summary>Seconds spent in battles.</summary>
    public double totalPlayTime;

    /// <summary>Days attended in the current daily cycle, and days in a row.</summary>
    public int attDailyCount;
    public int chainAttCount;
    /// <summary>Per day / per chain reward: above 0 while the reward waits to be taken.</summary>
    public int[] getDailyAttRewardTable = new int[7];
    public int[] getChainAttRewardTable = new int[4];
    /// <summary>OLE date (midnight) of the last day counted by CheckDayCount; 0 for never.</summary>
    public double lastAttendanceDate;

    private Dictionary<string, int> flagDict = new Dictionary<string, int>();
    private Dictionary<string, StageData> stageDict = new Dictionary<string, StageData>();
    private Dictionary<string, GalaxyData> galaxyDict = new Dictionary<string, GalaxyData>();
    private Dictionary<string, int> missionCount = new Dictionary<string, int>();
    private Dictionary<string, int> missionReward = new Dictionary<string, int>();
    private Dictionary<string, int> dailyMissionCount = new Dictionary<string, int>();
    private Dictionary<string, int> dailyMissionReward = new Dictionary<string, int>();

    static TechData NewTech()
    {
        TechData td = new TechData();
        td.currentLevel = new DCInt();
        td.upgradeStartTime = new DCDouble();
        return td;
    }

    /// <summary>
    /// Rebuilds what is not saved, after a load or for a new player: the ship and crew look-ups,
    /// the mines' tuning (from AppData when there is one), the attendance tables' sizes, the
    /// recruits waiting for a refill, the timers (TimerBuildRecord.InitTimer, which also replays
    /// the time passed while the game was closed) and, when none is running, the first 60 s
    /// "miningRes" timer.
    /// </summary>
    public void DataInit()
    {
        StarShipData.dict.Clear();
        StarShipData.buildingDict.Clear();
        StarShipData.buildingCompleteDic.Clear();
        for (int i = 0; i < shipList.Count; i++)
        {
            StarShipData ship = shipList[i];
            StarShipData.dict[ship.shipUId] = ship;
            // The maps are keyed by the type being built, which is upgradeTargetId during a build.
            string typeId = string.IsNullOrEmpty(ship.upgradeTargetId) ? ship.shipId : ship.upgradeTargetId;
            if (ship.state == ShipState.Building)
                StarShipData.buildingDict[typeId] = ship.shipUId;
            else if (ship.state == ShipState.BuildingComplete)
                StarShipData.buildingCompleteDic[typeId] = ship.shipUId;
        }

        CrewData.dict.Clear();
        for (int i = 0; i < crewList.Count; i++)
        {
            CrewData.dict[crewList[i].crewUId] = crewList[i];
        }

        AppData app = AppData.Instance;
        if (app != null)
        {
            if (app.mineralMineConst != null)
                mineralMineData.DataInit(app.mineralMineConst);
            if (app.gasMineConst != null)
                gasMineData.DataInit(app.gasMineConst);
            if (app.attReward != null)
            {
                if (app.attReward.dailyAttReward != null)
                    getDailyAttRewardTable = Resize(getDailyAttRewardTable, app.attReward.dailyAttReward.Length);
                if (app.attReward.chainReward != null)
                    getChainAttRewardTable = Resize(getChainAttRewardTable, app.attReward.chainReward.Length);
            }
        }
        mineralMineData.DataInit(null);
        gasMineData.DataInit(null);

        if (ConstData<CrewConst>.list != null && ConstData<CrewConst>.list.Count > 0)
        {
            FillRecruits(crewMarketNormalStandby, -1);
            FillRecruits(crewMarketSgradeStandby, 4);
        }

        TimerBuildRecord.InitTimer(this);

        if (TimerBuildRecord.GetTimerRecord("miningRes") == null)
        {
            TimerBuildRecord.AddTimer("miningRes", 60f, "MiningResComplete", DataClass.Instance != null ? DataClass.Instance.MakeMineOptionString() : DateTime.Now.ToOADate().ToString());
        }
    }

    static int[] Resize(int[] table, int length)
    {
        if (table != null && table.Length == length)
            return table;
        int[] result = new int[length];
        if (table != null)
            Array.Copy(table, result, Mathf.Min(length, table.Length));
        return result;
    }

    static void FillRecruits(List<CrewData> list, int grade)
    {
        while (list.Count < 3)
        {
            int seed = UnityEngine.Random.Range(0, ConstData<CrewConst>.list.Count);
            list.Add(ConstData<CrewConst>.list[seed].CreateCrewData(grade));
        }
    }

    // ---- flags ---------------------------------------------------------------------------------

    /// <summary>
    /// A flag of the save game; 0 when never set.
    /// </summary>
    public int GetFlag(string key)
    {
        int value;
        return flagDict.TryGetValue(key, out value) ? value : 0;
    }

    public void SetFlag(string key, int value)
    {
        flagDict[key] = value;
    }

    // ---- costs ---------------------------------------------------------------------------------

    DCInt GetWallet(DCCostType type)
    {
        switch (type)
        {
            case DCCostType.Gem: return gem;
            case DCCostType.Mineral: return mineral;
            case DCCostType.Gas: return gas;
        }
        return null;
    }

    /// <summary>
    /// Takes the cost if the player can pay all of it and returns true; otherwise takes nothing
    /// and returns false. free costs nothing; notAvailable can never be paid. Amounts of the same
    /// currency add up: {Gem 5, Gem 3} needs 8 gems.
    /// </summary>
    public bool ConsumeCost(DCCost[] costs)
    {
        if (costs == null)
            return true;
        DCCost[] total = DCCost.Add(costs, new DCCost[0]);
        for (int i = 0; i < total.Length; i++)
        {
            if (total[i].type == DCCostType.notAvailable)
                return false;
            DCInt wallet = GetWallet(total[i].type);
            if (wallet != null && wallet.Val < total[i].amount)
                return false;
        }
        for (int i = 0; i < total.Length; i++)
        {
            DCInt wallet = GetWallet(total[i].type);
            if (wallet != null)
                wallet.Val = wallet.Val - total[i].amount;
        }
        return true;
    }

    public bool ConsumeCost(DCCost cost)
    {
        if (cost == null)
            return true;
        return ConsumeCost(new DCCost[] { cost });
    }

    /// <summary>
    /// Gives the amounts back (refunds, sales, rewards). free and notAvailable add nothing.
    /// </summary>
    public void AddCost(DCCost[] costs)
    {
        if (costs == null)
            return;
        for (int i = 0; i < costs.Length; i++)
        {
            AddCost(costs[i]);
        }
    }

    public void AddCost(DCCost cost)
    {
        if (cost == null)
            return;
        DCInt wallet = GetWallet(cost.type);
        if (wallet != null)
            wallet.Val = wallet.Val + cost.amount;
    }

    // ---- items ---------------------------------------------------------------------------------

    public int GetItemCount(string itemId)
    {
        int count;
        return itemCountDict.TryGetValue(itemId, out count) ? count : 0;
    }

    public int GetBuildCount(string itemId)
    {
        int count;
        return buildCount.TryGetValue(itemId, out count) ? count : 0;
    }

    /// <summary>
    /// The timer record with this id, or null.
    /// </summary>
    public BuildRecordData GetBuildRecord(string recordId)
    {
        for (int i = buildRecordList.Count - 1; i >= 0; i--)
        {
            if (buildRecordList[i]._buildtemId == recordId)
                return buildRecordList[i];
        }
        return null;
    }

    /// <summary>
    /// True when the item is unlocked or the item before it is: the previous ship of its build
    /// tree, or the previous part of its category. The first ship of a tree and the first part of a
    /// category have nothing before them, so they answer true.
    /// </summary>
    public bool IsPrevItemUnlocked(string itemId)
    {
        if (unlockedItemList.Contains(itemId))
            return true;

        PartsConst part;
        if (ConstData<PartsConst>.dict != null && ConstData<PartsConst>.dict.TryGetValue(itemId, out part))
        {
            if (PartsConst.categoryList == null || part.categoryNum < 0 || part.categoryNum >= PartsConst.categoryList.Length)
                return true;
            List<PartsConst> category = PartsConst.categoryList[part.categoryNum];
            int index = category.IndexOf(part);
            return index <= 0 || unlockedItemList.Contains(category[index - 1].id);
        }

        string prevShip = BuildTreeConst.GetPrevShipId(itemId);
        return string.IsNullOrEmpty(prevShip) || unlockedItemList.Contains(prevShip);
    }

    /// <summary>
    /// The first id of the list that is not unlocked, or an empty string when all are (or there
    /// are none).
    /// </summary>
    public string GetLockItemAtFirst(string[] itemIds)
    {
        if (itemIds != null)
        {
            for (int i = 0; i < itemIds.Length; i++)
            {
                if (!string.IsNullOrEmpty(itemIds[i]) && !unlockedItemList.Contains(itemIds[i]))
                    return itemIds[i];
            }
        }
        return string.Empty;
    }

    // ---- ships and formation -------------------------------------------------------------------

    public int GetShipTypeQuantity(StarShipType shipType)
    {
        int count = 0;
        for (int i = 0; i < shipList.Count; i++)
        {
            if (ConstData<StarShipConst>.dict[shipList[i].shipId].shipType == shipType)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Ships placed in the fleet; -1 (the default) means the current fleet.
    /// </summary>
    public int GetFormationShipNum(int fleetNum = -1)
    {
        if (fleetNum < 0)
            fleetNum = currentFleetNum.Val;
        int count = 0;
        for (int i = 0; i < shipList.Count; i++)
        {
            if (shipList[i].formationPos[fleetNum] != IntVector2.noPoint)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Supply the ships placed in the fleet need; -1 means the current fleet.
    /// </summary>
    public int GetFormationReqSupply(int fleetNum = -1)
    {
        if (fleetNum < 0)
            fleetNum = currentFleetNum.Val;
        int supply = 0;
        for (int i = 0; i < shipList.Count; i++)
        {
            if (shipList[i].formationPos[fleetNum] != IntVector2.noPoint)
                supply += ConstData<StarShipConst>.dict[shipList[i].shipId].reqSupply;
        }
        return supply;
    }

    /// <summary>Formation grid: columns -2..2, rows -2..1 (row 1 is the front).</summary>
    const int gridMinX = -2, gridMaxX = 2, gridMinY = -2, gridMaxY = 1;
    static readonly int[] columnOrder = { 0, -1, 1, -2, 2 };

    /// <summary>
    /// Places the ship in the first free cell of the fleet's grid, front row first and centre
    /// first, and returns true. A ship occupies shipArea.x cells from its cell toward higher x and
    /// shipArea.y rows from its cell toward lower y. Returns false when the fleet already holds as
    /// many ships as the player's level allows or no cell fits.
    /// </summary>
    public bool AutoAssignToFormation(string shipUId, int fleetNum)
    {
        StarShipData ship;
        if (!StarShipData.dict.TryGetValue(shipUId, out ship))
            return false;
        if (ship.formationPos[fleetNum] != IntVector2.noPoint)
            return true;
        if (GetFormationShipNum(fleetNum) >= playerLevel.GetShipLimitsForLevel())
            return false;

        IntVector2 area = ConstData<StarShipConst>.dict[ship.shipId].shipArea;
        int w = Mathf.Max(1, area.x);
        int h = Mathf.Max(1, area.y);
        for (int y = gridMaxY; y - h + 1 >= gridMinY; y--)
        {
            for (int c = 0; c < columnOrder.Length; c++)
            {
                int x = columnOrder[c];
                if (x + w - 1 > gridMaxX)
                    continue;
                if (IsAreaFree(fleetNum, x, y, w, h))
                {
                    ship.formationPos[fleetNum] = new IntVector2(x, y);
                    return true;
                }
            }
        }
        return false;
    }

    bool IsAreaFree(int fleetNum, int x, int y, int w, int h)
    {
        for (int i = 0; i < shipList.Count; i++)
        {
            IntVector2 pos = shipList[i].formationPos[fleetNum];
            if (pos == IntVector2.noPoint)
                continue;
            IntVector2 area = ConstData<StarShipConst>.dict[shipList[i].shipId].shipArea;
            int ow = Mathf.Max(1, area.x);
            int oh = Mathf.Max(1, area.y);
            bool overlapX = x < pos.x + ow && pos.x < x + w;
            bool overlapY = y - h < pos.y && pos.y - oh < y;
            if (overlapX && overlapY)
                return false;
        }
        return true;
    }

    // ---- campaign ------------------------------------------------------------------------------

    /// <summary>
    /// Saved progress of a stage, made on first use: the first stage of the first galaxy is
    /// playable from the start, every other stage once the one before it is cleared.
    /// </summary>
    public StageData GetStageData(string stageId)
    {
        StageData data;
        if (!stageDict.TryGetValue(stageId, out data))
        {
            data = new StageData();
            data.stageId = stageId;
            GalaxyConst first = ConstData<GalaxyConst>.list != null && ConstData<GalaxyConst>.list.Count > 0 ? ConstData<GalaxyConst>.list[0] : null;
            data.isPlayable = first != null && first.stageID != null && first.stageID.Length > 0 && first.stageID[0] == stageId;
            stageDict.Add(stageId, data);
        }
        return data;
    }

    public GalaxyData GetGalaxyData(string galaxyId)
    {
        GalaxyData data;
        if (!galaxyDict.TryGetValue(galaxyId, out data))
        {
            data = new GalaxyData();
            data.galaxyId = galaxyId;
            galaxyDict.Add(galaxyId, data);
        }
        return data;
    }

    GalaxyConst GetPlayedGalaxy()
    {
        return ConstData<GalaxyConst>.list[Mathf.Max(0, lastPlayedGalaxy)];
    }

    StageData GetPlayedStage()
    {
        return GetStageData(GetPlayedGalaxy().stageID[lastPlayedStage]);
    }

    /// <summary>
    /// Records a win of the played stage (lastPlayedGalaxy / lastPlayedStage): the stage is
    /// complete, the next stage becomes playable and the galaxy's progress moves on. Winning the
    /// galaxy's last stage makes the first stage of the next galaxy playable and counts the galaxy
    /// as a mission.
    /// </summary>
    public void StageClear()
    {
        GalaxyConst galaxy = GetPlayedGalaxy();
        GetPlayedStage().isComplete = true;

        GalaxyData progress = GetGalaxyData(galaxy.id);
        progress.completeStage = Mathf.Max(progress.completeStage, lastPlayedStage + 1);

        int length = Mathf.Min(galaxy.stageLength > 0 ? galaxy.stageLength : galaxy.stageID.Length, galaxy.stageID.Length);
        if (lastPlayedStage + 1 < length)
        {
            GetStageData(galaxy.stageID[lastPlayedStage + 1]).isPlayable = true;
        }
        else
        {
            AddMissionCount(galaxy.id, 1);
            int next = Mathf.Max(0, lastPlayedGalaxy) + 1;
            if (next < ConstData<GalaxyConst>.list.Count)
            {
                GalaxyConst nextGalaxy = ConstData<GalaxyConst>.list[next];
                if (nextGalaxy.stageID != null && nextGalaxy.stageID.Length > 0)
                    GetStageData(nextGalaxy.stageID[0]).isPlayable = true;
            }
        }
    }

    /// <summary>
    /// Sum of the high scores of every stage.
    /// </summary>
    public long GetCampaignScore()
    {
        long score = 0;
        foreach (StageData data in stageDict.Values)
        {
            score += data.highScore;
        }
        return score;
    }

    /// <summary>True when the played stage has already revealed its mineral mine.</summary>
    public bool CheckMineralMineDiscoved()
    {
        return GetPlayedStage().mineralMineDiscoverd;
    }

    public bool CheckGasMineDiscovered()
    {
        return GetPlayedStage().gasMineDiscovered;
    }

    /// <summary>
    /// Rolls whether the won stage reveals its mineral mine (30%); a find is recorded on the stage.
    /// </summary>
    public bool DiscovedMineralMine()
    {
        if (UnityEngine.Random.Range(0, 100) >= mineDiscoverChance)
            return false;
        GetPlayedStage().mineralMineDiscoverd = true;
        return true;
    }

    public bool DiscovedGasMine()
    {
        if (UnityEngine.Random.Range(0, 100) >= mineDiscoverChance)
            return false;
        GetPlayedStage().gasMineDiscovered = true;
        return true;
    }

    // ---- missions ------------------------------------------------------------------------------

    static int Get(Dictionary<string, int> d, string key)
    {
        int value;
        return d.TryGetValue(key, out value) ? value : 0;
    }

    /// <summary>
    /// Counts progress toward every mission with this target id, both the lasting and today's.
    /// </summary>
    public void AddMissionCount(string missionTargetId, int count)
    {
        missionCount[missionTargetId] = Get(missionCount, missionTargetId) + count;
        dailyMissionCount[missionTargetId] = Get(dailyMissionCount, missionTargetId) + count;
    }

    public int GetMissionClearCount(string missionTargetId, bool isDaily)
    {
        return Get(isDaily ? dailyMissionCount : missionCount, missionTargetId);
    }

    /// <summary>
    /// Records that the mission's reward was taken count more times.
    /// </summary>
    public void AddMissionReward(string missionTargetId, int count, bool isDaily)
    {
        Dictionary<string, int> d = isDaily ? dailyMissionReward : missionReward;
        d[missionTargetId] = Get(d, missionTargetId) + count;
    }

    public int GetMissionRewardCount(string missionTargetId, bool isDaily)
    {
        return Get(isDaily ? dailyMissionReward : missionReward, missionTargetId);
    }

    // ---- crew ----------------------------------------------------------------------------------

    /// <summary>
    /// Number of unlocked training slots (free or in use).
    /// </summary>
    public int GetUnlockedTrainingSlot()
    {
        int count = 0;
        for (int i = 0; i < trainingSlot.Count; i++)
        {
            if (!string.IsNullOrEmpty(trainingSlot[i]))
                count++;
        }
        return count;
    }

    // ---- ads, days and boosts ------------------------------------------------------------------

    public void IncAdRewardsViewCount()
    {
        adRewardsViewCount.Val = adRewardsViewCount.Val + 1;
    }

    /// <summary>
    /// Once per calendar day: counts the day for attendance (the daily table marks the day's reward
    /// as waiting; after the last day of the cycle a new cycle begins), extends the streak or
    /// starts it again after a missed day (marking chain rewards whose chainNum is reached),
    /// clears today's mission progress and starts the day boosts.
    /// </summary>
    public void CheckDayCount()
    {
        DateTime today = DateTime.Now.Date;
        if (lastAttendanceDate != 0 && DateTime.FromOADate(lastAttendanceDate).Date >= today)
            return;

        if (lastAttendanceDate != 0 && (today - DateTime.FromOADate(lastAttendanceDate).Date).Days == 1)
            chainAttCount++;
        else
            chainAttCount = 1;
        lastAttendanceDate = today.ToOADate();

        if (attDailyCount >= getDailyAttRewardTable.Length)
        {
            attDailyCount = 0;
            for (int i = 0; i < getDailyAttRewardTable.Length; i++)
                getDailyAttRewardTable[i] = 0;
        }
        if (getDailyAttRewardTable.Length > 0)
        {
            getDailyAttRewardTable[attDailyCount] = 1;
            attDailyCount++;
        }

        AppData app = AppData.Instance;
        if (app != null && app.attReward != null && app.attReward.chainReward != null)
        {
            for (int i = 0; i < app.attReward.chainReward.Length && i < getChainAttRewardTable.Length; i++)
            {
                if (app.attReward.chainReward[i].chainNum == chainAttCount)
                    getChainAttRewardTable[i] = 1;
            }
        }

        dailyMissionCount.Clear();
        dailyMissionReward.Clear();

        StartDayBoost();
    }

    /// <summary>
    /// Starts each day boost (dayBoostMine, dayBoostExp, dayBoostAtk, dayBoostDef) that is not
    /// already running, for its boostDuration seconds; "DayBoostEnd" runs when it ends.
    /// </summary>
    public void StartDayBoost()
    {
        if (TimerBuildRecord.timerList == null || ConstData<DayBoostDataConst>.dict == null)
            return;
        for (int i = 0; i < dayBoostIds.Length; i++)
        {
            DayBoostDataConst boost;
            if (ConstData<DayBoostDataConst>.dict.TryGetValue(dayBoostIds[i], out boost) && TimerBuildRecord.GetTimerRecord(dayBoostIds[i]) == null)
            {
                TimerBuildRecord.AddTimer(dayBoostIds[i], boost.boostDuration, "DayBoostEnd", null);
            }
        }
    }
}
