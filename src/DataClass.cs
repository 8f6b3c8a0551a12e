/*
 * Keeps the player's saved data on a single scene object and applies the results of timed jobs,
 * rewards and mining to it. Timer callbacks such as BuildCompleteShip or MiningResComplete receive
 * a prefixed id or an option string. They look the ship or crew up in the static dictionaries of
 * StarShipData or CrewData, change its state, post a toast and a history entry, fire the matching
 * DCAction event and then call SaveUserData. SaveUserData postpones writes requested less than a
 * second apart, and Update flushes the postponed one. Mining income is carried in a string holding
 * a start time and remaining boost minutes, built by MakeMineOptionString and read back by
 * ParseMineBuildRecordOption.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;



public class DataClass : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance that runs Awake; later copies destroy their own GameObject, so
	/// callers using Instance reach that first object.
	/// </summary>
	public static DataClass Instance;

	public float percentA = 0f;

    public Transform lastShip;

	/// <summary>
	/// Completion events get the ship or crew UID after its build-, upgrade-, repair- or training-
	/// prefix has been stripped, and OnPartsBuildComplete gets the parts id. The confirm events get
	/// the UID exactly as their method was called with.
	/// </summary>
	public DCAction<string> OnShipBuildStart;
	public DCAction<string> OnShipBuildComplete;
	public DCAction<string> OnShipBuildConfirm;
	public DCAction<string> OnPartsBuildComplete;
    public DCAction<string> OnShipUnlockComplete;
	public DCAction<string> OnShipUpgradeStart;
	public DCAction<string> OnShipUpgradeComplete;
	public DCAction<string> OnShipUpgradeConfirm;
	public DCAction<string> OnShipRepairStart;
	public DCAction<string> OnShipRepairComplete;
	public DCAction<string> OnShipDecoChange;
	public DCAction<string> OnCrewTrainingComplete;
	public DCAction<string> OnCrewTrainingConfirm;
    public DCAction OnShipRetirement;
    public DCAction OnTechUpdate;

    public DCAction<string, int> OnFlagDataChange;
    public DCAction OnRewardAdsActionEnd;
    public DCAction OnAttRewardGet;

    public DCAction OnAdBoostStart;
    public DCAction OnAdBoostEnd;

    public DCAction OnDayBoostEnd;

    public DCAction OnPlayerFleetGetBoostItem;

    public DCAction<bool> OnFleetWarpGaugeStateChange;

    /// <summary>
    /// Loaded once in Awake, and only by the instance that becomes Instance.
    /// </summary>
    public List<FlagData.FlagListEntity> flagData;
    public DCAction OnPlayerFleetColorchange;

    public DCAction OnMiningResourceIncome;

    public DCAction<int> OnFormationChange;

    public DCAction<int> OnShipSelected;

    /// <summary>
    /// Only the first instance clears appIsEnd, loads the flag data and registers itself. A later
    /// copy skips all of that and is destroyed, which Unity carries out at the end of the current
    /// frame rather than at once.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            appIsEnd = false;
            flagData = FlagData.LoadFlag();
            Instance = this;
            return;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// False while the app runs and set in OnApplicationQuit. Once it is true, Update stops
    /// flushing postponed saves.
    /// </summary>
    public bool appIsEnd;

    void OnApplicationQuit()
    {
        appIsEnd = true;
    }

    /// <summary>
    /// Realtime second of the last write or of the last postponed request. It is static, so every
    /// DataClass object reads and moves the same value.
    /// </summary>
    public static float lastSaveTime;

    /// <summary>
    /// True while a write has been requested but held back by the one-second rule; Update and
    /// SaveData clear it.
    /// </summary>
    public static bool notYetSaveTime = false;

    public UserData userData;

    /// <summary>
    /// Writes at once if more than one second has passed since lastSaveTime. Otherwise it moves
    /// lastSaveTime to now and marks a pending write, so a burst of calls keeps pushing the
    /// deadline out. Example: a save at t=10 writes. A call at t=10.5 is held and sets lastSaveTime
    /// to 10.5. A call at t=11.2 is also held, since 11.2 is not past 11.5, and sets lastSaveTime
    /// to 11.2. Update then writes at the first frame after t=12.2.
    /// </summary>
    public void SaveUserData()
    {
        if (Time.realtimeSinceStartup > lastSaveTime + 1f)
        {
            SaveData();
        }
        else
        {
            lastSaveTime = Time.realtimeSinceStartup;
            notYetSaveTime = true;
        }
    }

    /// <summary>
    /// Clears the pending flag before writing and stamps the time after it, so the next request
    /// within a second is postponed again. GetReward calls this directly, so reward grants bypass
    /// the one-second hold.
    /// </summary>
    private void SaveData()
    {
        notYetSaveTime = false;
        DCFileManager.writeCacheFile("userData", true);
        lastSaveTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Flushes a postponed write once a full second has passed since the last stamp. This is
    /// skipped after quit has begun.
    /// </summary>
    void Update()
    {
        if(appIsEnd == false)
        {
            if (notYetSaveTime && Time.realtimeSinceStartup > lastSaveTime + 1f)
            {
                SaveData();
            }
        }
    }
    
    /// <summary>
    /// Replaces the in-memory userData with the cached "userData" file each time the component is
    /// enabled. The as cast leaves userData null if the read returns some other type.
    /// </summary>
    void OnEnable()
    {
        userData = DCFileManager.readFileBody("userData", true) as UserData;
    }

    /// <summary>
    /// Resets progress in a fixed order. First it loads the default userData body and runs its
    /// DataInit. Then it re-runs the non-consumable purchase check against the fresh data, requests
    /// a save, and finally sends RESET_GAME to the game state machine. The reload must come first,
    /// because the purchase check and the save both act on the new userData.
    /// </summary>
    public void DataReset()
    {
        userData = DCFileManager.readOriginalFileBody("userData") as UserData;
        userData.DataInit();
        PurchaseHandler.Instance.CheckNonConsumable();
        SaveUserData();
        GameControl.Instance.currentFsm.SendEvent("RESET_GAME");
    }

    /// <summary>
    /// Re-initialises the current userData in place without reloading it from file and without
    /// saving.
    /// </summary>
    public void DataInit()
    {
        userData.DataInit();
        DCLog.Log("DataInit");
    }
    

    /// <summary>
    /// Picks the player's TechData and TechConst for one of five tech ids and raises its level by
    /// one, up to that tech's maxLevel. It then clears its upgrade start time, posts a toast and a
    /// history entry, fires OnTechUpdate and requests a save. The techID must be one of the five
    /// cases, because tdata stays null for any other value.
    /// </summary>
    public void LevelUpTech(string techID){
        TechConst tconst = null;
        TechData tdata = null;
        string nameId = string.Empty;
        switch(techID)
        {
            case "TechLaser":
                tdata = userData.techLaser;
                tconst = ConstData<TechConst>.dict["TechLaser"];
                nameId = "t-laser";
                break;

            case "TechMissile":
                tdata = userData.techMissile;
                tconst = ConstData<TechConst>.dict["TechMissile"];
                nameId = "t-missile";
                break;

            case "TechPulse":
                tdata = userData.techPulse;
                tconst = ConstData<TechConst>.dict["TechPulse"];
                nameId = "t-pulse";
                break;

            case "TechDefense":
                tdata = userData.techDefense;
                tconst = ConstData<TechConst>.dict["TechDefense"];
                nameId = "t-defense";
                break;

            case "TechSpecial":
                tdata = userData.techSpecial;
                tconst = ConstData<TechConst>.dict["TechSpecial"];
                nameId = "t-special";
                break;
        }
		// The toast is skipped when no ToasterMessage exists, but the history entry below is
		// always recorded.
		if(ToasterMessage.Instance != null){
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get(nameId) + " " + Localization.Get("levelUpComplete"), "pop");
		}
        UIHistory.AddEvent(EventHistoryType.TechLevelUpComplete, new string[] {nameId});

        // Clears the upgrade start time even when the level is already at max. This is also the
        // first dereference of tdata, so an unmatched techID fails here.
        tdata.upgradeStartTime.Val = 0; 

        // Caps the level. With maxLevel 10, a tech at 9 becomes 10, and a tech already at 10 stays
        // at 10.
        if (tdata.currentLevel.Val < tconst.maxLevel)
        {
            tdata.currentLevel.Val = tdata.currentLevel.Val + 1;
        }

        OnTechUpdate.doAction();
        SaveUserData();

        // Re-checks all five techs after every level-up, so the achievement unlock fires on the
        // call that brings the last tech to its max.
        if(userData.techLaser.currentLevel.Val >= ConstData<TechConst>.dict["TechLaser"].maxLevel
            && userData.techMissile.currentLevel.Val >= ConstData<TechConst>.dict["TechMissile"].maxLevel
            && userData.techPulse.currentLevel.Val >= ConstData<TechConst>.dict["TechPulse"].maxLevel
            && userData.techDefense.currentLevel.Val >= ConstData<TechConst>.dict["TechDefense"].maxLevel
            && userData.techSpecial.currentLevel.Val >= ConstData<TechConst>.dict["TechSpecial"].maxLevel)
        {
            GameServiceManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID", null);
        }
    }

    /// <summary>
    /// Timer callback for a finished ship build. The id arrives as "build-" plus the ship UID, and
    /// option must be a numeric string. The ship moves from the building dictionary to the
    /// build-complete dictionary, both keyed by its StarShipConst id. Its state becomes
    /// BuildingComplete and its pending build count drops. It waits in that state until
    /// BuildConfirmShip is called.
    /// </summary>
    public void BuildCompleteShip(string shipUUID, string option)
    {        
        string uid = shipUUID.Replace("build-",string.Empty);
        // int.Parse throws FormatException if option is not an integer string.
        int grade = int.Parse(option);

        StarShipData data = StarShipData.dict[uid];
        StarShipConst shipData = ConstData<StarShipConst>.dict[data.shipId];
        
        // Both dictionaries use the ship type id as the key. The Add on the next line throws if a
        // finished ship of the same type is still awaiting confirmation.
        StarShipData.buildingDict.Remove(shipData.id);
        StarShipData.buildingCompleteDic.Add(shipData.id, uid);

        data.state = ShipState.BuildingComplete;

        // Decrements the queued-build counter only when it exists and is positive, so it never
        // drops below zero and a missing key is left alone.
        if (userData.buildCount.ContainsKey(data.shipId) && userData.buildCount[data.shipId] > 0)
        {
            userData.buildCount[data.shipId]--;
        }

        bool isUnderStageClear;
        string shipName = data.GetName(out isUnderStageClear);
        UIHistory.AddEvent(EventHistoryType.ShipBuildComplete, new string[] {shipName, isUnderStageClear.ToString()});

        OnShipBuildComplete.doAction(uid);
        SaveUserData();
    }

    /// <summary>
    /// Confirms a ship that has finished building. It reads the blueprint type before calling
    /// UpgradeData and passes that type and UpgradeData's int result to the confirm menu. It also
    /// removes the ship from the build-complete dictionary, puts it on standby and counts one
    /// mission step for its type id.
    /// </summary>
    public void BuildConfirmShip(string shipUID)
    {
        StarShipData data = StarShipData.dict[shipUID];

        int blueprintType = data.upgradeBlueprintType;
        int option = data.UpgradeData();

        StarShipConst shipData = ConstData<StarShipConst>.dict[data.shipId];

        StarShipData.buildingCompleteDic.Remove(shipData.id);

        // Resets the timer field before the state change, so the standby ship carries no running
        // start time.
        data.upgradeStartTime.Val = 0;
        data.state = ShipState.Standby;
        userData.AddMissionCount(data.shipId, 1);
        
        MenuShipConfirm.Init(data, blueprintType, option, null);
        MenuProvider.Instance.InstanceMenu("MenuShipConfirm", "UIAnchor");

        OnShipBuildConfirm.doAction(shipUID);
        SaveUserData();
    }

    /// <summary>
    /// Timer callback for a finished part. It adds one to the owned count, creating the dictionary
    /// and the entry at 0 when they are missing, so a first build goes 0 to 1 and a later one 2 to
    /// 3. It then lowers the queued-build counter, notifies, counts a mission step and requests a
    /// save.
    /// </summary>
    public void BuildCompleteParts(string partsID)
    {
        PartsConst data = ConstData<PartsConst>.dict[partsID];

        if (userData.itemCountDict == null)
        {
            userData.itemCountDict = new Dictionary<string, int>();
        }

        if (!userData.itemCountDict.ContainsKey(partsID))
        {
            userData.itemCountDict.Add(partsID, 0);
        }
        // The ContainsKey guard above ensures this read-modify-write always finds the key.
        userData.itemCountDict[partsID] = userData.itemCountDict[partsID] + 1;

        if(userData.buildCount.ContainsKey(partsID) && userData.buildCount[partsID] > 0)
        {
            userData.buildCount[partsID]--;
        }

		if(ToasterMessage.Instance != null){
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get(data.partsName) + " " + Localization.Get("buildComplete"), "pop");
        }
        UIHistory.AddEvent(EventHistoryType.PartBuildComplete, new string[] {(data.partsName)});

        OnPartsBuildComplete.doAction(partsID);
        // Uses Instance.userData rather than this object's userData; the two are the same on the
        // registered instance.
        Instance.userData.AddMissionCount("targetmid-008", 1);
        SaveUserData();
    }

    /// <summary>
    /// Timer callback for a finished upgrade. It strips "upgrade-" from the id, clears the start
    /// time and marks the ship UpgradComplete. The ship stays in that state until
    /// UpgradeComfirmShip moves it to standby.
    /// </summary>
    public void UpgradeCompleteShip(string shipUUId, string option)
    {
        string uuid = shipUUId.Replace("upgrade-",string.Empty);

        StarShipData shipData = StarShipData.dict[uuid];
        shipData.upgradeStartTime.Val = 0;
        shipData.state = ShipState.UpgradComplete;

        // The toast uses the player's custom name when one is set, otherwise the localized default
        // name for the ship type. The history entry below uses GetName instead, which also reports
        // the stage-clear flag.
        string shipName = string.IsNullOrEmpty(shipData.shipUName)?Localization.Get(ConstData<StarShipConst>.dict[shipData.shipId].shipDefaultName):shipData.shipUName;

		if(ToasterMessage.Instance != null){
            ToasterMessage.Instance.SetSimpleMessage(shipName + " " + Localization.Get("upgradeComplete"), "pop");
		}

        bool isUnderStageClear;
        string uName = shipData.GetName(out isUnderStageClear);
        UIHistory.AddEvent(EventHistoryType.ShipUpgradeComplete, new string[] {uName, isUnderStageClear.ToString()});
        
        OnShipUpgradeComplete.doAction(uuid);
        SaveUserData();
    }

    /// <summary>
    /// Confirms a finished upgrade. As in BuildConfirmShip, the blueprint type is read before
    /// UpgradeData runs, and both values go to the confirm menu. upgradeTargetId is cleared only
    /// after UpgradeData has run.
    /// </summary>
    public void UpgradeComfirmShip(string shipUID)
    {
        StarShipData data = StarShipData.dict[shipUID];

        int blueprintType = data.upgradeBlueprintType;
        int option = data.UpgradeData();

		data.upgradeTargetId = null;

		data.state = ShipState.Standby;
        userData.AddMissionCount(data.shipId, 1);

        MenuShipConfirm.Init(data, blueprintType, option, null);
        MenuProvider.Instance.InstanceMenu("MenuShipConfirm", "UIAnchor");

        OnShipUpgradeConfirm.doAction(shipUID);
        SaveUserData();
    }

    /// <summary>
    /// Timer callback for a finished repair. It strips "repair-", returns the ship to standby and
    /// clears the repair start time.
    /// </summary>
    public void RepairCompleteShip(string shipUUId, int repairHp)
    {
        string uuid = shipUUId.Replace("repair-", string.Empty);

        StarShipData shipData = StarShipData.dict[uuid];

        shipData.state = ShipState.Standby;
        shipData.repairStartTime.Val = 0;
        // Sets the hull to the given value rather than adding to it, so repairHp must be the final
        // HP the repair reaches.
        shipData.currentHullHp = repairHp;
		if(ToasterMessage.Instance != null){
            string shipName = string.IsNullOrEmpty(shipData.shipUName) ? Localization.Get(ConstData<StarShipConst>.dict[shipData.shipId].shipDefaultName) : shipData.shipUName;
            ToasterMessage.Instance.SetSimpleMessage(shipName + " " + Localization.Get("repairComplete"), "pop");
        }

        bool isUnderStageClear;
        string uName = shipData.GetName(out isUnderStageClear);
        UIHistory.AddEvent(EventHistoryType.ShipRepairComplete, new string[] {uName, isUnderStageClear.ToString()});

        OnShipRepairComplete.doAction(uuid);
        SaveUserData();
    }

    /// <summary>
    /// Timer callback for finished training. It strips "training-" and marks the crew
    /// TrainingComplete; the actual skill gain is applied later in CrewTrainingConfirm.
    /// </summary>
    public void CrewTrainingComplete(string crewTID)
    {
        string crewUId = crewTID.Replace("training-",string.Empty);

        CrewData crewData = CrewData.dict[crewUId];

        crewData.state = CrewState.TrainingComplete;

		if(ToasterMessage.Instance != null){
            string crewName = string.IsNullOrEmpty(crewData.crewUname) ? Localization.Get(ConstData<CrewConst>.dict[crewData.crewId].crewDefaultName) : crewData.crewUname;
            ToasterMessage.Instance.SetSimpleMessage(crewName + " " + Localization.Get("trainingComplete"), "pop");
        }

        bool isUnderStageClear;
        string cName = crewData.GetName(out isUnderStageClear);
        UIHistory.AddEvent(EventHistoryType.CrewTrainingComplete, new string[] {cName, isUnderStageClear.ToString()});

        OnCrewTrainingComplete.doAction(crewUId);
        SaveUserData();
    }

    /// <summary>
    /// Applies the training result. The crew returns to standby, and its training slot is freed by
    /// writing the "standby" marker. One skill is then chosen to gain either a grade or a level.
    /// The result goes to the training confirm dialog, the event fires, and a save is requested.
    /// </summary>
    public void CrewTrainingConfirm(string crewUID)
    {
        CrewData data = CrewData.dict[crewUID];

        data.state = CrewState.Standby;

        // Every slot holding this UID is reset, so duplicate entries are all cleared.
        for (int i = 0; i < userData.trainingSlot.Count; i++)
        {
            if (userData.trainingSlot[i] == crewUID)
            {
                userData.trainingSlot[i] = "standby";
            }
        }

        bool hasNotFullGrade = false;
        bool hasNotFullLevel = false;
        bool notFullValid1 = false;
        bool notFullValid2 = false;
        bool notFullValid3 = false;
        // Grade is treated as full at 4. A level is treated as full at GetMaxLevel() - 1, which
        // matches the cap used by the level raise further down.
        for (int i = 0; i < data.skills.Count; i++)
        {
            if(data.skills[i].grade < 4)
                hasNotFullGrade = true;
            if(data.skills[i].levelExp.Level < data.skills[i].levelExp.GetMaxLevel() - 1)
                hasNotFullLevel = true;
        }
        // Reads skills[1] and skills[2] directly, so the crew must have at least three skills.
        if(data.skills[0].grade < 4)
            notFullValid1 = true;
        if(data.skills[0].grade > data.skills[1].grade)
            notFullValid2 = true;
        if(data.skills[0].grade > data.skills[2].grade)
            notFullValid3 = true;

        int type = 0; //0 -> gradeUp, 1 -> expUp
        // When both a grade raise and a level raise are possible, a grade raise is chosen 80 out
        // of 100 times and a level raise the other 20. Otherwise the only possible kind is used,
        // with a level raise as the fallback.
        if(hasNotFullGrade && hasNotFullLevel)
        {
            if(UnityEngine.Random.Range(0,100) < 80) type = 0;
            else type = 1;
        }
        else if(hasNotFullGrade)
            type = 0;
        else
            type = 1;

        int Option = 0; //0 ~ 2 number of skill
        // For a grade raise, skill 0 is compared with skills 1 and 2. If skill 0 can still rise
        // and outranks skill 1 or skill 2, the lower skill is picked 80% of the time (skill 1
        // first), otherwise skill 0. Example: grades 3,1,3 give skill 1 with 80% odds and skill 0
        // with 20%. If skill 0 is full, the lower of skills 1 and 2 is picked, 50/50 when both are
        // lower. The last fallback is skill 2.
        if (type == 0)
        {
            if (notFullValid1)
            {
                if (notFullValid2 || notFullValid3)
                {
                    if (UnityEngine.Random.Range(0, 100) < 80)
                    {
                        if (notFullValid2)
                            Option = 1;
                        else
                            Option = 2;
                    }
                    else
                    {
                        Option = 0;
                    }
                }
                else
                {
                    Option = 0;
                }
            }
            else if (notFullValid2 && notFullValid3)
            {
                if (UnityEngine.Random.Range(0, 100) < 50) Option = 1;
                else Option = 2;
            }
            else if (notFullValid2)
                Option = 1;
            else
                Option = 2;
        }
        else if(type == 1)
        {
            // A level raise goes to the first skill below the level cap; Option stays 0 if none is
            // found.
            for (int i = 0; i < data.skills.Count; i++)
            {
                if (data.skills[i].levelExp.Level < data.skills[i].levelExp.GetMaxLevel() - 1)
                {
                    Option = i;
                    break;
                }
            }
        }

        if (type == 0)
        {
            //upgrade grade
            data.skills[Option].grade++;
        }
        else
        {
            // The level rises by exactly one and the progress toward the next level starts again
            // from zero.
            LevelExp levelExp = data.skills[Option].levelExp;

            levelExp.Exp = 0;
            levelExp.Level = levelExp.Level + 1;
        }

        MenuDialogueTrainingConfirm.Init(data, type, Option, null);
        MenuProvider.Instance.InstanceMenu("MenuDialogueTrainingConfirm", "UIAnchor");

        OnCrewTrainingConfirm.doAction(crewUID);
        SaveUserData();
    }


    /// <summary>
    /// Splits an option string such as "startOADate;A20;E3" on ';'. The first field is the start
    /// time as an OLE Automation date. Each later field starts with a letter and a count of minutes
    /// left. With that example, the start is parsed, adBoostRemain is 20, dayExpBoostRemain is 3,
    /// and the other counts stay 0.
    /// </summary>
    private void ParseMineBuildRecordOption(string opStr, out double startTime, out int adBoostRemain, out int adExpBoostRemain, out int dayBoostRemain, out int dayExpBoostRemain)
    {
        adBoostRemain = 0;
        adExpBoostRemain = 0;
        dayBoostRemain = 0;
        dayExpBoostRemain = 0;
        // Only the parse of the start field is guarded. A non-numeric count after a recognised
        // letter still throws from int.Parse.
        string[] strs = opStr.Split(';');
        try
        {
            startTime = double.Parse(strs[0]);
        }
        catch
        {
            // On an unparseable start, the current time is used and every boost stays 0. A caller
            // then measures an interval of about zero and pays nothing.
            startTime = DateTime.Now.ToOADate();
            adBoostRemain = 0;
            dayBoostRemain = 0;
            return;
        }
        for (int i = 1; i < strs.Length; i++)
        {
            if (string.IsNullOrEmpty(strs[i]))
            {
                continue;
            }
            // Fields are matched by their first character only. Empty fields and unknown letters
            // are skipped, and a repeated letter keeps its last value.
            if (strs[i].IndexOf("A") == 0)
            {
                adBoostRemain = int.Parse(strs[i].Substring(1));
            }
            if (strs[i].IndexOf("B") == 0)
            {
                adExpBoostRemain = int.Parse(strs[i].Substring(1));
            }
            if (strs[i].IndexOf("D") == 0)
            {
                dayBoostRemain = int.Parse(strs[i].Substring(1));
            }
            if (strs[i].IndexOf("E") == 0)
            {
                dayExpBoostRemain = int.Parse(strs[i].Substring(1));
            }
        }
    }

    /// <summary>
    /// Builds the option string that ParseMineBuildRecordOption reads. It begins with the start
    /// time as an OLE Automation date. For each active ad or day boost timer on mining or
    /// experience, it appends the whole minutes still left at that start time. A startTime of 0
    /// means now.
    /// </summary>
    public string MakeMineOptionString(double startTime = 0)
    {
        DateTime st = startTime == 0 ? DateTime.Now : DateTime.FromOADate(startTime);
        string resultString = st.ToOADate().ToString();

        BuildRecordData btrAd = TimerBuildRecord.GetTimerRecord("adRewardBoostMine");
        BuildRecordData btrAd2 = TimerBuildRecord.GetTimerRecord("adRewardBoostExp");
        BuildRecordData btrDay = TimerBuildRecord.GetTimerRecord("dayBoostMine");
        BuildRecordData btrDay2 = TimerBuildRecord.GetTimerRecord("dayBoostExp");
        if (btrAd != null)
        {
            // Minutes elapsed are truncated toward zero and floored at 0, so a boost that starts
            // after st counts as fully remaining.
            int passed = (int)(st - DateTime.FromOADate(btrAd._buildStartTime)).TotalMinutes;
            passed = Mathf.Max(0, passed);
            // boostDuration is divided by 60 to get minutes. Example: a duration of 1800 gives 30
            // minutes; started 10 minutes before st, left is 20 and ";A20" is appended. A boost
            // with 0 minutes left adds nothing.
            int left = Mathf.RoundToInt(ConstData<AdRewardDataConst>.dict["adRewardBoostMine"].boostDuration / 60f) - passed;
            left = Mathf.Max(0, left);
            if (left > 0)
            {
                resultString += ";A" + left.ToString();
            }
        }
        if (btrAd2 != null)
        {
            int passed = (int)(st - DateTime.FromOADate(btrAd2._buildStartTime)).TotalMinutes;
            passed = Mathf.Max(0, passed);
            int left = Mathf.RoundToInt(ConstData<AdRewardDataConst>.dict["adRewardBoostExp"].boostDuration / 60f) - passed;
            left = Mathf.Max(0, left);
            if (left > 0)
            {
                resultString += ";B" + left.ToString();
            }
        }
        if (btrDay != null)
        {
            int passed = (int)(st - DateTime.FromOADate(btrDay._buildStartTime)).TotalMinutes;
            passed = Mathf.Max(0, passed);
            int left = Mathf.RoundToInt(ConstData<DayBoostDataConst>.dict["dayBoostMine"].boostDuration / 60f) - passed;
            left = Mathf.Max(0, left);
            if (left > 0)
            {
                resultString += ";D" + left.ToString();
            }
        }
        if (btrDay2 != null)
        {
            int passed = (int)(st - DateTime.FromOADate(btrDay2._buildStartTime)).TotalMinutes;
            passed = Mathf.Max(0, passed);
            int left = Mathf.RoundToInt(ConstData<DayBoostDataConst>.dict["dayBoostExp"].boostDuration / 60f) - passed;
            left = Mathf.Max(0, left);
            if (left > 0)
            {
                resultString += ";E" + left.ToString();
            }
        }

        return resultString;
    }

    /// <summary>
    /// Starts a delayed collection of pending mining income; it needs the component active to run
    /// the coroutine.
    /// </summary>
    public void MiningResForcedCollect()
    {
        StartCoroutine(CorMiningResForcedCollect());
    }

    private IEnumerator CorMiningResForcedCollect()
    {
        // Waits two seconds of scaled game time before reading the mining timer record.
        yield return new WaitForSeconds(2);
        BuildRecordData br = TimerBuildRecord.GetTimerRecord("miningRes");

        // Proceeds only when a mining record exists and its first option holds a start string.
        if (br != null && br._options != null && br._options.Count > 0 && !string.IsNullOrEmpty(br._options[0]))
        {
            double st;
            int adBoostRemain, adExpBoostRemain, dayBoostRemain, dayExpBoostRemain;
            ParseMineBuildRecordOption(br._options[0], out st, out adBoostRemain, out adExpBoostRemain, out dayBoostRemain, out dayExpBoostRemain);
            // The elapsed time is floored at 0 seconds, and nothing is paid until more than a
            // minute has passed.
            int interval = Mathf.Max(0, (int)(DateTime.Now - DateTime.FromOADate(st)).TotalSeconds);
            if (interval > 60)
            {
                // Only whole minutes are paid. Example: 150 seconds gives 2 minutes; the start
                // advances by 2 minutes and the remaining 30 seconds carry over to the next
                // collection.
                int intervalM = interval / 60;
                ActionResIncoming(intervalM, adBoostRemain, adExpBoostRemain, dayBoostRemain, dayExpBoostRemain);

                // Moves the record start past the whole minutes just paid while refreshing the
                // boost minutes left.
                br._options[0] = MakeMineOptionString(DateTime.FromOADate(st).AddMinutes(intervalM).ToOADate());
            }
        }
    }

    /// <summary>
    /// Mining timer callback with a 60-second period. While collection is blocked, it only re-arms
    /// the timer, keeping the given start string or making a fresh one when it is empty, so the
    /// elapsed time keeps counting. Otherwise it pays the whole minutes since the recorded start
    /// with the recorded boost minutes, and re-arms from now.
    /// </summary>
    public void MiningResComplete(string startTime)
    {
        if (GameData.isMiningCollectBlock)
        {
            TimerBuildRecord.AddTimer("miningRes", 60f, "MiningResComplete", string.IsNullOrEmpty(startTime) ? MakeMineOptionString() : startTime);
        }
        else
        {
            double st = 0;
            int adBoostRemain = 0;
            int adExpBoostRemain = 0;
            int dayBoostRemain = 0;
            int dayExpBoostRemain = 0;
            if (string.IsNullOrEmpty(startTime))
            {
                st = DateTime.Now.ToOADate();
            }
            else
            {
                ParseMineBuildRecordOption(startTime, out st, out adBoostRemain, out adExpBoostRemain, out dayBoostRemain, out dayExpBoostRemain);
            }

            // Whole minutes since the recorded start, floored at 0. An empty startTime yields 0,
            // and a 0 interval pays nothing.
            int interval = Mathf.Max(0, (int)(DateTime.Now - DateTime.FromOADate(st)).TotalMinutes);

            // Re-arms the timer before paying, with a string built from the current time and the
            // boost timers now running.
            TimerBuildRecord.AddTimer("miningRes", 60f, "MiningResComplete", MakeMineOptionString());

            ActionResIncoming(interval, adBoostRemain, adExpBoostRemain, dayBoostRemain, dayExpBoostRemain);
        }
    }

    /// <summary>
    /// Adds mined mineral and gas for interval minutes, clamped to storage capacity, and gives
    /// mining experience to crew posted at either mine. Each boost count is first limited to the
    /// interval, because a boost cannot cover more minutes than were mined.
    /// </summary>
    private void ActionResIncoming(int interval, int adBoostCount, int adExpBoostCount, int dayBoostCount, int dayExpBoostCount)
    {
        adBoostCount = Mathf.Min(interval, adBoostCount);
        adExpBoostCount = Mathf.Min(interval, adExpBoostCount);
        dayBoostCount = Mathf.Min(interval, dayBoostCount);
        dayExpBoostCount = Mathf.Min(interval, dayExpBoostCount);
        float boostBonus = ConstData<AdRewardDataConst>.dict["adRewardBoostMine"].boostBonus;
        float boostBonus2 = ConstData<DayBoostDataConst>.dict["dayBoostMine"].boostBonus;
        float boostBonusExp = ConstData<AdRewardDataConst>.dict["adRewardBoostExp"].boostBonus;
        float boostBonusExpDay = ConstData<DayBoostDataConst>.dict["dayBoostExp"].boostBonus;
        // Per-minute output already includes the crew bonus as a multiplier: a speed of 4 with a
        // 0.25 bonus gives 5 per minute.
        float minePerMin = userData.mineralMineData.GetMineSpeedPerMin() * (1 + userData.mineralMineData.GetCrewBonus());
        float gasPerMin = userData.gasMineData.GetMineSpeedPerMin() * (1 + userData.gasMineData.GetCrewBonus());

        // The unboosted totals are used both for the toast and for the experience calculation. Max
        // with the current amount keeps a stock that is already above capacity from being cut
        // down.
        int minNoneBonus = Mathf.Max(userData.mineral.Val, Mathf.Min(userData.mineral.Val + Mathf.RoundToInt(minePerMin * interval), userData.mineralMineData.GetCapacity()));
        int masNoneBonus = Mathf.Max(userData.gas.Val, Mathf.Min(userData.gas.Val + Mathf.RoundToInt(gasPerMin * interval), userData.gasMineData.GetCapacity()));

        // Example: mineral 100, capacity 200, 5 per minute, 10 minutes, ad bonus 0.5 over 4
        // boosted minutes. The base is 150, plus round(5*0.5*4)=10 from the ad boost, giving 160;
        // Min with 200 leaves 160 and Max with 100 keeps 160. Day boosts add in the same way with
        // their own bonus.
        int min = Mathf.Max(userData.mineral.Val, Mathf.Min(userData.mineral.Val + Mathf.RoundToInt(minePerMin * interval) + Mathf.RoundToInt(minePerMin * boostBonus * adBoostCount) + Mathf.RoundToInt(minePerMin * dayBoostCount * boostBonus2), userData.mineralMineData.GetCapacity()));
        int mas = Mathf.Max(userData.gas.Val, Mathf.Min(userData.gas.Val + Mathf.RoundToInt(gasPerMin * interval) + Mathf.RoundToInt(gasPerMin * boostBonus * adBoostCount) + Mathf.RoundToInt(gasPerMin * dayBoostCount * boostBonus2), userData.gasMineData.GetCapacity()));
        int minbefore = userData.mineral.Val;
        int masbefore = userData.gas.Val;


        int mineCrewCount = userData.mineralMineData.crewUIDList.Count + userData.gasMineData.crewUIDList.Count;
        // Minutes of unboosted mining that fit under capacity, taking the larger of mineral and
        // gas; a rate of 0 counts as 0. Continuing the example: (150-100)/5 = 10 minutes. If
        // capacity were 120, it would be 4.
        float minMaxReal = Mathf.Max(minePerMin == 0 ? 0 : (minNoneBonus - minbefore) / minePerMin, gasPerMin == 0 ? 0 : (masNoneBonus - masbefore) / gasPerMin);
        // Experience boosts count only up to those effective minutes, so a full mine does not keep
        // earning boosted experience.
        float expAD = Mathf.Min(minMaxReal, adExpBoostCount);
        float expDay = Mathf.Min(minMaxReal, dayExpBoostCount);

        List<string> lvUpedCrewUIdList = null;
        // The index runs across the mineral crew list first and then into the gas list; empty
        // slots are skipped.
        for (int i = 0; i < mineCrewCount; i++)
        {
            string crewUId = i < userData.mineralMineData.crewUIDList.Count ? userData.mineralMineData.crewUIDList[i] : userData.gasMineData.crewUIDList[i - userData.mineralMineData.crewUIDList.Count];
            if (string.IsNullOrEmpty(crewUId))
            {
                continue;
            }
            CrewData crewData = CrewData.dict[crewUId];
            bool isAlreadyAddedForCrew = false;
            for (int j = 0; j < crewData.skills.Count; j++)
            {
                if (crewData.skills[j].skillId == "CrewSkillMining")
                {
                    int orgLv = crewData.skills[j].levelExp.Level;
                    // Each mining skill gains half a point per effective minute plus half the
                    // boost bonus per boosted minute, rounded. The level is re-read after the
                    // write to detect a level-up.
                    crewData.skills[j].levelExp.Exp = crewData.skills[j].levelExp.Exp + Mathf.RoundToInt(0.5f * minMaxReal + 0.5f * boostBonusExp * expAD + 0.5f * boostBonusExpDay * expDay);
                    // A crew member is listed once even if several of its skills level up.
                    if (crewData.skills[j].levelExp.Level > orgLv && !isAlreadyAddedForCrew)
                    {
                        isAlreadyAddedForCrew = true;
                        if(lvUpedCrewUIdList == null)
                        {
                            lvUpedCrewUIdList = new List<string>();
                        }
                        lvUpedCrewUIdList.Add(crewData.crewUId);
                    }
                }
            }
        }

        userData.mineral.Val = min;
        userData.gas.Val = mas;

        OnMiningResourceIncome.doAction();
        // Reports only when more than 3 minutes were paid and something was gained. The toast
        // shows the unboosted gains, and the history entry records the amounts actually added.
        if (interval > 3 && min - minbefore + mas - masbefore > 0)
        {
            ToasterMessage.Instance.SetSimpleMessage(string.Format(Localization.Get("reportMining"), DCUtility.longToSimple(minNoneBonus - minbefore, false), DCUtility.longToSimple(masNoneBonus - masbefore, false)), "pop");
            UIHistory.AddEvent(EventHistoryType.MiningReport, new string[] { DCUtility.longToSimple(min - minbefore, false), DCUtility.longToSimple(mas - masbefore, false) });
        }
        if(lvUpedCrewUIdList != null && lvUpedCrewUIdList.Count > 0)
        {
            // With several level-ups, the toast names the first crew member and adds a count of
            // the others; every leveled crew member also gets its own history entry.
            ToasterMessage.Instance.SetSimpleMessage(string.Format(Localization.Get("crewLevelUpName"), lvUpedCrewUIdList.Count > 1 ? string.Format("{0}<color=yellow>({1})</color>", CrewData.dict[lvUpedCrewUIdList[0]].GetName(), string.Format(Localization.Get("crewAndNum"), lvUpedCrewUIdList.Count - 1)) : CrewData.dict[lvUpedCrewUIdList[0]].GetName()), string.Empty);
            foreach (string s in lvUpedCrewUIdList)
            {
                bool crewIsUnderStageClear;
                string crewUNameMiningLvUp = CrewData.dict[s].GetName(out crewIsUnderStageClear);
                UIHistory.AddEvent(EventHistoryType.CrewLevelUp, new string[] { crewUNameMiningLvUp, crewIsUnderStageClear.ToString() });
            }
        }
    }


    /// <summary>
    /// Marks the crew market state as 1 without requesting a save.
    /// </summary>
    public void NewCrewIncoming()
    {
        userData.crewMarketState.Val = 1;
    }

    /// <summary>
    /// Lists part ids for the given slot type. With isOnlyExist it keeps parts the player owns at
    /// least one of; otherwise it keeps parts whose previous item is unlocked. With a ship, only
    /// the categories that ship lists for each slot are searched; with a null ship, the global
    /// weapon, addon and thruster lists are searched. Slot type All includes all three groups.
    /// </summary>
    public List<string> GetAvailablePartsList(PartsSlotType slotType, StarShipConst shipConst, bool isOnlyExist)
    {
        List<string> retVal = new List<string>();

        if(shipConst != null)
        {
            //weapon
            if (slotType == PartsSlotType.All || slotType == PartsSlotType.Weapon)
            {
                for (int i = 0; i < shipConst.availableWeaponList.Length; i++)
                {
                    // Each category key in the ship's list must exist in PartsConst.categoryList,
                    // or the indexer throws.
                    List<PartsConst> partsConstList = PartsConst.categoryList[shipConst.availableWeaponList[i]];
                    for (int j = 0; j < partsConstList.Count; j++)
                    {
                        if ((!isOnlyExist && userData.IsPrevItemUnlocked(partsConstList[j].id)) || (isOnlyExist && userData.GetItemCount(partsConstList[j].id) > 0))
                        {
                            retVal.Add(partsConstList[j].id);
                        }
                    }
                }
            }

            //addon
            if (slotType == PartsSlotType.All || slotType == PartsSlotType.Addon)
            {
                for (int i = 0; i < shipConst.availableAddonList.Length; i++)
                {
                    List<PartsConst> partsConstList = PartsConst.categoryList[shipConst.availableAddonList[i]];
                    for (int j = 0; j < partsConstList.Count; j++)
                    {
                        if ((!isOnlyExist && userData.IsPrevItemUnlocked(partsConstList[j].id)) || (isOnlyExist && userData.GetItemCount(partsConstList[j].id) > 0))
                        {
                            retVal.Add(partsConstList[j].id);
                        }
                    }
                }
            }

            //thruster
            if (slotType == PartsSlotType.All || slotType == PartsSlotType.Thruster)
            {
                for (int i = 0; i < shipConst.availableThrustList.Length; i++)
                {
                    List<PartsConst> partsConstList = PartsConst.categoryList[shipConst.availableThrustList[i]];
                    for (int j = 0; j < partsConstList.Count; j++)
                    {
                        if ((!isOnlyExist && userData.IsPrevItemUnlocked(partsConstList[j].id)) || (isOnlyExist && userData.GetItemCount(partsConstList[j].id) > 0))
                        {
                            retVal.Add(partsConstList[j].id);
                        }
                    }
                }
            }
        }
        else
        {
            if (slotType == PartsSlotType.All || slotType == PartsSlotType.Weapon)
            {
                for (int i = 0; i < PartsConst.weaponList.Count; i++)
                {
                    if ((!isOnlyExist && userData.IsPrevItemUnlocked(PartsConst.weaponList[i].id)) || (isOnlyExist && userData.GetItemCount(PartsConst.weaponList[i].id) > 0))
                    {
                        retVal.Add(PartsConst.weaponList[i].id);
                    }
                }
            }

            if (slotType == PartsSlotType.All || slotType == PartsSlotType.Addon)
            {
                for (int i = 0; i < PartsConst.addonList.Count; i++)
                {
                    if ((!isOnlyExist && userData.IsPrevItemUnlocked(PartsConst.addonList[i].id)) || (isOnlyExist && userData.GetItemCount(PartsConst.addonList[i].id) > 0))
                    {
                        retVal.Add(PartsConst.addonList[i].id);
                    }
                }
            }

            if (slotType == PartsSlotType.All || slotType == PartsSlotType.Thruster)
            {
                for (int i = 0; i < PartsConst.thrustList.Count; i++)
                {
                    if ((!isOnlyExist && userData.IsPrevItemUnlocked(PartsConst.thrustList[i].id)) || (isOnlyExist && userData.GetItemCount(PartsConst.thrustList[i].id) > 0))
                    {
                        retVal.Add(PartsConst.thrustList[i].id);
                    }
                }
            }
        }

        return retVal;
    }

    /// <summary>
    /// Lists crew UIDs that can be assigned. Crew not on board are included, only standby ones when
    /// isOnlyStandby is set. Crew on board are included only if they are on uncondShipData's crew
    /// list, so a ship's own crew appears while that ship is edited.
    /// </summary>
    public List<string> GetAvailableCrewList(bool isOnlyStandby, StarShipData uncondShipData = null)
    {
        List<string> retVal = new List<string>();

        for (int i = 0; i < userData.crewList.Count; i++)
        {
            if (userData.crewList[i].state != CrewState.OnBoard)
            {
                if (!isOnlyStandby || (isOnlyStandby && userData.crewList[i].state == CrewState.Standby))
                {
                    retVal.Add(userData.crewList[i].crewUId);
                }
            }
            else
            {
                if(uncondShipData != null && uncondShipData.crewList.Contains(userData.crewList[i].crewUId))
                {
                    retVal.Add(userData.crewList[i].crewUId);
                }
            }
        }


        return retVal;
    }
    public List<string> GetAllCrewUIdDList()
    {
        List<string> retVal = new List<string>();

        for (int i = 0; i < userData.crewList.Count; i++)
        {
            retVal.Add(userData.crewList[i].crewUId);
        }

        return retVal;
    }


    /// <summary>
    /// Same filtering as GetAvailableCrewList, limited to crew whose mining skill effect is not 0.
    /// On-board crew are kept only when their onBoardUId matches includeMineId, and a null or empty
    /// id keeps none of them.
    /// </summary>
    public List<string> GetMineCrewList(bool isOnlyStandby, string includeMineId)
    {
        List<string> retVal = new List<string>();

        for (int i = 0; i < userData.crewList.Count; i++)
        {
            if (userData.crewList[i].GetSkillEffect("CrewSkillMining") == 0)
            {
                continue;
            }
            if (userData.crewList[i].state != CrewState.OnBoard)
            {
                if (!isOnlyStandby || (isOnlyStandby && userData.crewList[i].state == CrewState.Standby))
                {
                    retVal.Add(userData.crewList[i].crewUId);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(includeMineId) && userData.crewList[i].onBoardUId == includeMineId)
                {
                    retVal.Add(userData.crewList[i].crewUId);
                }
            }
        }

        return retVal;
    }

    /// <summary>
    /// Returns 1 when the current fleet can fight, checking in this order. It returns 0 if no ships
    /// are placed, -1 if more ships are placed than the player level allows, and -2 if the fleet's
    /// supply need exceeds the level's limit. It returns -3 if any placed ship has 0 hull HP. All
    /// three userData checks are called with -1.
    /// </summary>
    public int IsCurrentFleetAbleToBattle()
    {
        int shipNum = userData.GetFormationShipNum(-1);
        if(shipNum == 0)
        {
            return 0;
        }
        if(shipNum > userData.playerLevel.GetShipLimitsForLevel(-1))
        {
            return -1;
        }
        if(userData.GetFormationReqSupply(-1) > userData.playerLevel.GetSupplyLimitsForLevel(-1))
        {
            return -2;
        }
        int currentFleetNumber = userData.currentFleetNum.Val;

        StarShipData data = null;
        for (int i = 0; i < userData.shipList.Count; i++)
        {
            data = userData.shipList[i];
            // A ship counts as placed in the current fleet when its formation position for that
            // fleet index is not noPoint.
            if (data.formationPos[currentFleetNumber] != IntVector2.noPoint)
            {
                if (data.currentHullHp == 0) return -3;
            }
        }
        return 1;
    }

    /// <summary>
    /// True only while the "directToPlanetSelect" flag is negative.
    /// </summary>
    public bool IsDirectToPlanetSelectMode()
    {
        return userData.GetFlag("directToPlanetSelect") < 0;
    }

    /// <summary>
    /// Grants one reward, opens the gift dialog that shows it, and writes the save file at once.
    /// The callback is handed to the dialog rather than run here. Crew and parts rewards use
    /// rewardIDs when that array is non-empty and the single rewardID otherwise. Unknown reward
    /// types still open an empty dialog and save.
    /// </summary>
    public void GetReward(RewardData reward, Action callback = null)
    {
        DCUtility.soundPopAtOrigin("descovery", false);

        MenuDialogueGift dlgGift = MenuProvider.Instance.InstanceMenu("MenuDialogueGift", "UIAnchor").GetComponent<MenuDialogueGift>();
        dlgGift.InitCallback(callback);

        switch (reward.rewardType) 
        {
            case RewardData.RewardType.Mineral:
                userData.mineral.Val = userData.mineral.Val + reward.rewardNum;
                dlgGift.InitCredit(0, reward.rewardNum, 0);
                break;
            case RewardData.RewardType.Gas:
                userData.gas.Val = userData.gas.Val + reward.rewardNum;
                dlgGift.InitCredit(0, 0, reward.rewardNum);
                break;
            case RewardData.RewardType.Gem:
                userData.gem.Val = userData.gem.Val + reward.rewardNum;
                dlgGift.InitCredit(reward.rewardNum, 0, 0);
                break;
            case RewardData.RewardType.Crew:
                string[] ids;
                if (reward.rewardIDs != null && reward.rewardIDs.Length > 0)
                {
                    ids = reward.rewardIDs;
                }
                else
                {
                    ids = new string[] { reward.rewardID };
                }

                List<CrewData> cDataList = new List<CrewData>();
                for (int i = 0; i < ids.Length; i++)
                {
                    // Each crew id creates a new crew at the reward grade, adds it to the player's
                    // list and registers it by UID; the indexer overwrites an existing entry with
                    // the same UID.
                    CrewData data = ConstData<CrewConst>.dict[ids[i]].CreateCrewData(reward.grade);
                    cDataList.Add(data);
                    userData.crewList.Add(data);
                    CrewData.dict[data.crewUId] = data;
                }
                
                dlgGift.InitCrew(cDataList);
                break;
            case RewardData.RewardType.BluePrint:
                // Blueprint grade 0 adds to B, 1 to A and 2 to S. Any other grade adds nothing,
                // but the dialog still shows the amount.
                switch (reward.grade)
                {
                    case 0:
                    userData.bluePrintB.Val = userData.bluePrintB.Val + reward.rewardNum;
                    break;
                    case 1:
                    userData.bluePrintA.Val = userData.bluePrintA.Val + reward.rewardNum;
                    break;
                    case 2:
                    userData.bluePrintS.Val = userData.bluePrintS.Val + reward.rewardNum;
                    break;
                }
                dlgGift.InitBlueprint(reward.grade, reward.rewardNum);
                break;
            case RewardData.RewardType.Parts:
                if (reward.rewardIDs != null && reward.rewardIDs.Length > 0)
                {
                    ids = reward.rewardIDs;
                }
                else
                {
                    ids = new string[] { reward.rewardID };
                }

                List<string> partsList = new List<string>();
                for (int i = 0; i < ids.Length; i++)
                {
                    // Every listed part gains rewardNum. With ids {x, y} and rewardNum 2, x and y
                    // each go up by 2, and a missing entry starts at 0.
                    if (!userData.itemCountDict.ContainsKey(ids[i]))
                    {
                        userData.itemCountDict[ids[i]] = 0;
                    }
                    userData.itemCountDict[ids[i]] = userData.itemCountDict[ids[i]] + reward.rewardNum;
                    partsList.Add(ids[i]);
                }
                
                dlgGift.InitParts(partsList, reward.rewardNum);
                break;
            case RewardData.RewardType.Ship:
                StarShipConst shipConst = ConstData<StarShipConst>.dict[reward.rewardID];
                // The reward ship is created through the upgrade path by targeting its own type
                // and running UpgradeData. StarShipData.dict.Add throws if the new UID is already
                // registered.
                StarShipData data1 = new StarShipData(shipConst, 0);
				data1.upgradeTargetId = shipConst.id;
                data1.UpgradeData();
                StarShipData.dict.Add(data1.shipUId, data1);
                userData.shipList.Add(data1);

                dlgGift.InitShip(data1);
                break;
            default:
                break;
        }
        
        // Writes immediately through SaveData instead of the one-second hold in SaveUserData.
        SaveData();
    }

    /// <summary>
    /// Reports whether the stage just finished gives a first-clear reward, without granting it or
    /// setting any flag. It also clears GameData.isRecoverFleet. Eligibility requires a win in
    /// galaxy 0, a stage index inside the reward table and a reward flag that is not yet above 0.
    /// It then depends on whether the table entry has a type other than None.
    /// </summary>
    public bool CheckStageClearReward()
    {
        GameData.isRecoverFleet = false;
        RewardData sReward = new RewardData();
        if (BattleReport.isPlayerWin && userData.lastPlayedGalaxy == 0 && userData.lastPlayedStage < AppData.Instance.stageClearReward.Length)
        {
            if (userData.GetFlag("stageClearReward" + userData.lastPlayedStage) <= 0)
            {
                sReward = AppData.Instance.stageClearReward[userData.lastPlayedStage];
            }
        }
        if (sReward.rewardType == RewardData.RewardType.None)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Applies the same eligibility test as CheckStageClearReward. It sets both per-stage reward
    /// flags before granting, so the reward cannot be collected twice. The state machine gets NEXT
    /// through the gift dialog's callback.
    /// </summary>
    public void GetStageReward()
    {
        RewardData sReward = new RewardData();
        if (BattleReport.isPlayerWin && userData.lastPlayedGalaxy == 0 && userData.lastPlayedStage < AppData.Instance.stageClearReward.Length) 
        {
            if (userData.GetFlag("stageClearReward" + userData.lastPlayedStage) <= 0)
            {
                sReward = AppData.Instance.stageClearReward[userData.lastPlayedStage];
            }
        }
        if (sReward.rewardType == RewardData.RewardType.None)
        {
            return;
        }

        userData.SetFlag("stageClearReward" + userData.lastPlayedStage, 1);
        userData.SetFlag("stageClearRewardTip" + userData.lastPlayedStage, 1);

        GetReward(sReward, ActionStageRewardGet);
    }

    private void ActionStageRewardGet()
    {
        GameControl.Instance.currentFsm.SendEvent("NEXT");
    }

    /// <summary>
    /// Sums the attack bonuses of the ad boost and the day boost while their timer records exist,
    /// so both active gives for example 0.2 + 0.1 = 0.3. The three methods below follow the same
    /// rule for defence, experience and mining.
    /// </summary>
    public float GetAtkBoost()
    {
        float retVal = 0f;
        if (TimerBuildRecord.GetTimerRecord("adRewardBoostAtk") != null)
        {
            retVal += ConstData<AdRewardDataConst>.dict["adRewardBoostAtk"].boostBonus;
        }
        if (TimerBuildRecord.GetTimerRecord("dayBoostAtk") != null)
        {
            retVal += ConstData<DayBoostDataConst>.dict["dayBoostAtk"].boostBonus;
        }
        return retVal;
    }
    public float GetDefBoost()
    {
        float retVal = 0f;
        if (TimerBuildRecord.GetTimerRecord("adRewardBoostDef") != null)
        {
            retVal += ConstData<AdRewardDataConst>.dict["adRewardBoostDef"].boostBonus;
        }
        if (TimerBuildRecord.GetTimerRecord("dayBoostDef") != null)
        {
            retVal += ConstData<DayBoostDataConst>.dict["dayBoostDef"].boostBonus;
        }
        return retVal;
    }

    public float GetExpBoost()
    {
        float retVal = 0f;
        if (TimerBuildRecord.GetTimerRecord("adRewardBoostExp") != null)
        {
            retVal += ConstData<AdRewardDataConst>.dict["adRewardBoostExp"].boostBonus;
        }
        if (TimerBuildRecord.GetTimerRecord("dayBoostExp") != null)
        {
            retVal += ConstData<DayBoostDataConst>.dict["dayBoostExp"].boostBonus;
        }
        return retVal;
    }

    public float GetMineBoost()
    {
        float retVal = 0f;
        if (TimerBuildRecord.GetTimerRecord("adRewardBoostMine") != null)
        {
            retVal += ConstData<AdRewardDataConst>.dict["adRewardBoostMine"].boostBonus;
        }
        if (TimerBuildRecord.GetTimerRecord("dayBoostMine") != null)
        {
            retVal += ConstData<DayBoostDataConst>.dict["dayBoostMine"].boostBonus;
        }
        return retVal;
    }

    /// <summary>
    /// Grants the first-PvP-loss reward only when its flag is 1; otherwise the state machine goes
    /// straight to NEXT.
    /// </summary>
    public void CheckFirstPVPLose()
    {
        if(userData.GetFlag("firstPVPLose") == 1)
        {
            GetFirstPVPLose();
        }
        else
        {
            GameControl.Instance.currentFsm.SendEvent("NEXT");
        }
    }

    public void GetFirstPVPLose()
    {
        // The flag goes to 2 before the reward is granted, so the check above cannot match again.
        userData.SetFlag("firstPVPLose", 2);
        SaveUserData();
        GetReward(AppData.Instance.firstPVPLoseReward, ActionGetFirstPVPLoseReward);
    }

    /// <summary>
    /// Runs after the gift dialog closes and opens a yes/no dialog whose answer goes to
    /// ActionGetEnjoyDlg.
    /// </summary>
    private void ActionGetFirstPVPLoseReward()
    {
        MenuDialogue menu = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();
        menu.Init(Localization.Get("review01"), Localization.Get("yes"), Localization.Get("no"), new Action<int>(ActionGetEnjoyDlg));
    }

    /// <summary>
    /// An answer above 0 goes straight to NEXT. An answer of 0 opens a second dialog whose answer
    /// goes to ActionGetReviewDlg.
    /// </summary>
    private void ActionGetEnjoyDlg(int num)
    {
        if (num > 0)
        {
            GameControl.Instance.currentFsm.SendEvent("NEXT");
            return;
        }
        MenuDialogue menu = MenuProvider.Instance.InstanceMenu("MenuDialogueReview", "UIAnchor").GetComponent<MenuDialogue>();
        menu.Init(Localization.Get("reviewLike"), Localization.Get("review"), Localization.Get("noThank"), new Action<int>(ActionGetReviewDlg));
    }

    /// <summary>
    /// An answer of 0 opens an external store page through Application.OpenURL. NEXT is sent for
    /// either answer.
    /// </summary>
    private void ActionGetReviewDlg(int num)
    {
        if(num == 0)
        {
            Application.OpenURL("market://details?id=com.example.starshipbattle");
        }
        GameControl.Instance.currentFsm.SendEvent("NEXT");
    }



    /// <summary>
    /// Package
    /// </summary>
    public void PlayerGetPackageGrowthRewardAndShwDlg(int levelNum, Action callback)
    {
        // Gem, blueprint and mine rewards are applied and flagged here before their dialog opens.
        // Crew and ship rewards are not applied here and are granted only when the player picks in
        // the selection dialog.
        Instance.PlayerGetPackageGrowthReward(levelNum);
        // One reward entry covers five levels: levels 10 to 14 all use index 2, so the table must
        // have an entry for levelNum / 5.
        RewardData rd = AppData.Instance.packageGrowthReward[levelNum / 5];
        switch (rd.rewardType)
        {
            case RewardData.RewardType.Gem:
                MenuDialoguePackageGem menuDlg1 = MenuProvider.Instance.InstanceMenu("MenuDialoguePackageGem", "UIAnchor").GetComponent<MenuDialoguePackageGem>();
                menuDlg1.Init(rd, null);
                break;
            case RewardData.RewardType.BluePrint:
                MenuDialoguePackageBPrint menuDlg2 = MenuProvider.Instance.InstanceMenu("MenuDialoguePackageBPrint", "UIAnchor").GetComponent<MenuDialoguePackageBPrint>();
                menuDlg2.Init(rd, null);
                break;
            case RewardData.RewardType.Mines:
                MenuDialoguePackageMine menuDlg3 = MenuProvider.Instance.InstanceMenu("MenuDialoguePackageMine", "UIAnchor").GetComponent<MenuDialoguePackageMine>();
                menuDlg3.Init(rd, null);
                break;
            case RewardData.RewardType.Crew:
                MenuDialogueSelectCrew menuDlg4 = MenuProvider.Instance.InstanceMenu("MenuDialogueSelectCrew", "UIAnchor").GetComponent<MenuDialogueSelectCrew>();
                // The lambda captures levelNum, the reward grade and the callback, and applies the
                // crew picked by index when the dialog returns.
                menuDlg4.Init(rd, (int[] i) => { GetCrewReward(levelNum, rd.grade, i, callback); });
                break;
            case RewardData.RewardType.Ship:
                MenuDialogueSelectShip menuDlg5 = MenuProvider.Instance.InstanceMenu("MenuDialogueSelectShip", "UIAnchor").GetComponent<MenuDialogueSelectShip>();
                menuDlg5.Init(rd, (string[] i) => { GetShipReward(levelNum, i, callback); });
                break;
        }
        if (callback != null) callback();
    }

    private void GetCrewReward(int levelNum, int grade, int[] crewIndex, Action callback)
    {
        Instance.PlayerGetPackageGrowthRewardCrew(levelNum, grade, crewIndex);
        if (callback != null) callback();
    }

    private void GetShipReward(int levelNum, string[] shipIds, Action callback)
    {
        Instance.PlayerGetPackageGrowthRewardShip(levelNum, shipIds);
        if (callback != null) callback();
    }

    /// <summary>
    /// Grants the growth-package reward for a level and sets its "growthRewardGet" flag only when
    /// PlayerGetPackageReward reports that it was applied.
    /// </summary>
    public void PlayerGetPackageGrowthReward(int level)
    {
        RewardData rd = AppData.Instance.packageGrowthReward[level / 5];
        if (PlayerGetPackageReward(rd))
        {
            userData.SetFlag("growthRewardGet" + level, 1);
            SaveUserData();
        }
    }

    /// <summary>
    /// Applies gem, mine and blueprint rewards directly and returns true. Other types return false
    /// and change nothing, which leaves crew and ship rewards to their own selection path.
    /// </summary>
    public bool PlayerGetPackageReward(RewardData rd)
    {
        switch (rd.rewardType)
        {
            case RewardData.RewardType.Gem:
                userData.gem.Val = userData.gem.Val + rd.rewardNum;
                return true;
            case RewardData.RewardType.Mines:
                for (int i = 0; i < rd.rewardIDs.Length; i++)
                {
                    // Each entry has the form "gas,N" or "mineral,N" and adds N mines of that
                    // kind. Other names are ignored, and a missing or non-numeric N throws.
                    string[] minePair = rd.rewardIDs[i].Split(',');
                    switch (minePair[0])
                    {
                        case "gas": userData.gasMineData.mineNum.Val = userData.gasMineData.mineNum.Val + int.Parse(minePair[1]); break;
                        case "mineral": userData.mineralMineData.mineNum.Val = userData.mineralMineData.mineNum.Val + int.Parse(minePair[1]); break;
                    }
                }
                return true;
            case RewardData.RewardType.BluePrint:
                switch (rd.grade)
                {
                    case 0:
                        userData.bluePrintB.Val = userData.bluePrintB.Val + rd.rewardNum;
                        break;
                    case 1:
                        userData.bluePrintA.Val = userData.bluePrintA.Val + rd.rewardNum;
                        break;
                    case 2:
                        userData.bluePrintS.Val = userData.bluePrintS.Val + rd.rewardNum;
                        break;
                }
                return true;
            default: return false;
        }
    }

    /// <summary>
    /// Creates one standby ship per given type id and adds it to the player's list. It registers
    /// the ship with the dictionary indexer and then runs UpgradeData on it. Saving is left to the
    /// caller.
    /// </summary>
    public void PlayerGetRewardShip(string[] shipId)
    {
        for (int i = 0; i < shipId.Length; i++)
        {
            string sConId = shipId[i];
            StarShipConst shipConst = ConstData<StarShipConst>.dict[sConId];
            StarShipData data = new StarShipData(shipConst, 0);
            data.upgradeBlueprintType = 0;
            data.upgradeStartTime.Val = 0;
            data.state = ShipState.Standby;

            StarShipData.dict[data.shipUId] = data;
            userData.shipList.Add(data);
            data.UpgradeData();
        }
    }

    public void PlayerGetPackageGrowthRewardShip(int level, string[] shipId)
    {
        PlayerGetRewardShip(shipId);
        userData.SetFlag("growthRewardGet" + level, 1);
        SaveUserData();
    }

    /// <summary>
    /// Creates crew from positions in the CrewConst list, not from ids, at the given grade and on
    /// standby. CrewData.dict.Add throws if a new UID is already present. Saving is left to the
    /// caller.
    /// </summary>
    public void PlayerGetRewardCrew(int grade, int[] crewIndex)
    {
        for (int i = 0; i < crewIndex.Length; i++)
        {
            CrewConst ccConst = ConstData<CrewConst>.list[crewIndex[i]];
            CrewData data = ccConst.CreateCrewData(grade);
            data.state = CrewState.Standby;

            userData.crewList.Add(data);
            CrewData.dict.Add(data.crewUId, data);
        }
    }

    public void PlayerGetPackageGrowthRewardCrew(int level, int grade, int[] crewIndex)
    {
        PlayerGetRewardCrew(grade, crewIndex);
        userData.SetFlag("growthRewardGet" + level, 1);
        SaveUserData();
    }
}
