using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One ship of the player (or of an AI fleet). dict finds a ship by shipUId; buildingDict and
/// buildingCompleteDic map a ship const id to the UID of the ship of that type being built or
/// waiting for build confirmation (one per type). UserData.DataInit rebuilds all three from
/// UserData.shipList after a load.
/// The part and crew lists have one entry per slot of the ship type, an empty string for an empty
/// slot. formationPos holds the ship's cell in each of the three fleets (noPoint when not placed).
/// Hull HP runs from 0 to 100; at 50 or less the ship fights weaker.
/// </summary>
[Serializable]
public class StarShipData
{
    public static Dictionary<string, StarShipData> dict = new Dictionary<string, StarShipData>();
    public static Dictionary<string, string> buildingDict = new Dictionary<string, string>();
    public static Dictionary<string, string> buildingCompleteDic = new Dictionary<string, string>();

    /// <summary>Ratio of the ship's base stat a blueprint adds: none, B, A, S.</summary>
    static readonly float[] bluePrintRatio = { 0f, 0.1f, 0.2f, 0.3f };

    public string shipId;
    public string shipUId;
    /// <summary>Name given by the player; empty means the default name of the ship const.</summary>
    public string shipUName;
    public ShipState state;
    public int currentHullHp;

    /// <summary>Blueprint of the running build or upgrade: 0 none, 1..3 = B, A, S.</summary>
    public int upgradeBlueprintType;
    /// <summary>Ship const id the running build or upgrade turns the ship into.</summary>
    public string upgradeTargetId;
    public DCDouble upgradeStartTime;
    public DCDouble repairStartTime;

    public float bprintBoostAtk;
    public float bprintBoostDef;
    public float bprintBoostEvade;

    public List<string> weaponList = new List<string>();
    public List<string> addonList = new List<string>();
    public List<string> thrusterList = new List<string>();
    public List<string> crewList = new List<string>();

    public IntVector2[] formationPos;

    // Battle values, worked out before each battle (FsmMain.ShipBonusDataUpdate).
    public int finalAtk;
    public int finalDef;
    public int finalEvade;
    public int finalAtkSpeed;
    public int finalEmpDef;
    public int finalIonDef;
    public int bonusAtk;

    /// <summary>
    /// A new ship of the given type: standby, full hull, empty slots, placed in no fleet.
    /// bluePrint is the blueprint chosen for its build (0 none, 1..3 = B, A, S).
    /// </summary>
    public StarShipData(StarShipConst shipConst, int bluePrint)
    {
        shipId = shipConst.id;
        shipUId = Guid.NewGuid().ToString("N");
        shipUName = string.Empty;
        state = ShipState.Standby;
        currentHullHp = 100;
        upgradeBlueprintType = bluePrint;
        upgradeStartTime = new DCDouble();
        repairStartTime = new DCDouble();
        formationPos = new IntVector2[] { IntVector2.noPoint, IntVector2.noPoint, IntVector2.noPoint };
        FitSlots(shipConst);
    }

    /// <summary>HP of the ship in battle: the type's full HP scaled by the hull.</summary>
    public int currentHp
    {
        get { return Mathf.RoundToInt(ConstData<StarShipConst>.dict[shipId].fullHp * Mathf.Clamp(currentHullHp, 0, 100) / 100f); }
    }

    /// <summary>
    /// Applies a finished build or upgrade: the ship becomes upgradeTargetId (when set), its slot
    /// lists fit the new type, and the blueprint adds to one stat picked at random. Returns the
    /// boosted stat as a BluePrintBonusType number, or -1 without a blueprint.
    /// Example: an A blueprint (2) on a ship of atk 50 that rolls ATK adds 10 to bprintBoostAtk.
    /// </summary>
    public int UpgradeData()
    {
        if (!string.IsNullOrEmpty(upgradeTargetId) && ConstData<StarShipConst>.dict.ContainsKey(upgradeTargetId))
        {
            shipId = upgradeTargetId;
        }
        StarShipConst shipConst = ConstData<StarShipConst>.dict[shipId];
        FitSlots(shipConst);

        if (upgradeBlueprintType <= 0 || upgradeBlueprintType >= bluePrintRatio.Length)
            return -1;

        float ratio = bluePrintRatio[upgradeBlueprintType];
        int bonusType = UnityEngine.Random.Range(0, 3);
        switch (bonusType)
        {
            case (int)BluePrintBonusType.ATK:
                bprintBoostAtk += Mathf.Max(1f, shipConst.atk * ratio);
                break;
            case (int)BluePrintBonusType.DEF:
                bprintBoostDef += Mathf.Max(1f, shipConst.def * ratio);
                break;
            default:
                bonusType = (int)BluePrintBonusType.EVADE;
                bprintBoostEvade += Mathf.Max(1f, shipConst.evade * ratio);
                break;
        }
        return bonusType;
    }

    /// <summary>
    /// Gives each slot list exactly the slot count of the type. Parts in removed slots go back to
    /// the player's stock and crew in removed seats back to standby.
    /// </summary>
    void FitSlots(StarShipConst shipConst)
    {
        FitList(weaponList, shipConst.slotNumWeapon, false);
        FitList(addonList, shipConst.slotNumAddon, false);
        FitList(thrusterList, shipConst.slotNumThruster, false);
        FitList(crewList, shipConst.slotNumCrew, true);
    }

    static void FitList(List<string> list, int count, bool isCrew)
    {
        while (list.Count < count)
            list.Add(string.Empty);
        for (int i = list.Count - 1; i >= count; i--)
        {
            if (isCrew)
                ReleaseCrew(list[i]);
            else
                ReleasePart(list[i]);
            list.RemoveAt(i);
        }
    }

    static void ReleasePart(string partsId)
    {
        if (string.IsNullOrEmpty(partsId) || DataClass.Instance == null || DataClass.Instance.userData == null)
            return;
        Dictionary<string, int> stock = DataClass.Instance.userData.itemCountDict;
        int count;
        stock.TryGetValue(partsId, out count);
        stock[partsId] = count + 1;
    }

    static void ReleaseCrew(string crewUId)
    {
        CrewData crew;
        if (string.IsNullOrEmpty(crewUId) || !CrewData.dict.TryGetValue(crewUId, out crew))
            return;
        crew.state = CrewState.Standby;
        crew.onBoardUId = string.Empty;
    }

    /// <summary>
    /// Returns every equipped part to the player's stock and empties the part slots.
    /// </summary>
    public void ReleaseAllParts()
    {
        List<string>[] lists = { weaponList, addonList, thrusterList };
        for (int l = 0; l < lists.Length; l++)
        {
            for (int i = 0; i < lists[l].Count; i++)
            {
                ReleasePart(lists[l][i]);
                lists[l][i] = string.Empty;
            }
        }
    }

    /// <summary>
    /// Sends every crew member aboard back to standby and empties the crew seats.
    /// </summary>
    public void ReleaseAllCrews()
    {
        for (int i = 0; i < crewList.Count; i++)
        {
            ReleaseCrew(crewList[i]);
            crewList[i] = string.Empty;
        }
    }

    /// <summary>
    /// The live list of the slot type (null for All).
    /// </summary>
    public List<string> GetSlotList(PartsSlotType slotType)
    {
        switch (slotType)
        {
            case PartsSlotType.Weapon:
                return weaponList;
            case PartsSlotType.Addon:
                return addonList;
            case PartsSlotType.Thruster:
                return thrusterList;
            case PartsSlotType.Crew:
                return crewList;
        }
        return null;
    }

    public int GetFilledSlotCount(PartsSlotType slotType)
    {
        List<string> list = GetSlotList(slotType);
        int count = 0;
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (!string.IsNullOrEmpty(list[i]))
                    count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The name to record: the player's name for the ship (isDefaultName false), or the
    /// localisation key of the ship const's default name (isDefaultName true).
    /// </summary>
    public string GetName(out bool isDefaultName)
    {
        isDefaultName = string.IsNullOrEmpty(shipUName);
        return isDefaultName ? ConstData<StarShipConst>.dict[shipId].shipDefaultName : shipUName;
    }

    // ---- parts -------------------------------------------------------------------------------

    IEnumerable<PartsConst> EquippedParts(bool withAddons, bool withWeapons, bool withThrusters)
    {
        if (withWeapons)
            foreach (PartsConst p in PartsOf(weaponList)) yield return p;
        if (withAddons)
            foreach (PartsConst p in PartsOf(addonList)) yield return p;
        if (withThrusters)
            foreach (PartsConst p in PartsOf(thrusterList)) yield return p;
    }

    static IEnumerable<PartsConst> PartsOf(List<string> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            PartsConst part;
            if (!string.IsNullOrEmpty(list[i]) && ConstData<PartsConst>.dict != null && ConstData<PartsConst>.dict.TryGetValue(list[i], out part))
                yield return part;
        }
    }

    /// <summary>
    /// Family of a part id "p-&lt;family&gt;-&lt;nn&gt;", e.g. "turret" for "p-turret-02".
    /// </summary>
    static string GetFamily(string partsId, out int rank)
    {
        rank = 0;
        int first = partsId.IndexOf('-');
        int last = partsId.LastIndexOf('-');
        if (first < 0 || last <= first)
            return partsId;
        int.TryParse(partsId.Substring(last + 1), out rank);
        return partsId.Substring(first + 1, last - first - 1);
    }

    /// <summary>
    /// True when an equipped addon is of the given family (part id "p-&lt;family&gt;-nn"), such as
    /// "laserIon" or "laserPierce".
    /// </summary>
    public bool CheckAddonCategoryID(string categoryId)
    {
        int rank;
        foreach (PartsConst p in PartsOf(addonList))
        {
            if (GetFamily(p.id, out rank) == categoryId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True with a shield addon ("p-shield-nn"); shieldBuff sums their effect values.
    /// </summary>
    public bool CheckAddonShieldList(out float shieldBuff)
    {
        shieldBuff = 0f;
        bool found = false;
        int rank;
        foreach (PartsConst p in PartsOf(addonList))
        {
            if (GetFamily(p.id, out rank) == "shield")
            {
                found = true;
                shieldBuff += p.effectValue;
            }
        }
        return found;
    }

    /// <summary>
    /// True with a turret addon ("p-turret-nn"): level is the highest turret rank nn, and atk the
    /// effect value of that turret (the turret's attack).
    /// </summary>
    public bool CheckAddonTurretList(out int level, out float atk)
    {
        level = 0;
        atk = 0f;
        int rank;
        foreach (PartsConst p in PartsOf(addonList))
        {
            if (GetFamily(p.id, out rank) == "turret" && rank > level)
            {
                level = rank;
                atk = p.effectValue;
            }
        }
        return level > 0;
    }

    /// <summary>
    /// True when any equipped part grants the skill.
    /// </summary>
    public bool AllCheckSkillsID(string partsSkillId)
    {
        foreach (PartsConst p in EquippedParts(true, true, true))
        {
            if (p.partsSkillId == partsSkillId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Radar strength: the sum of the effect values of parts granting "RadarActive".
    /// </summary>
    public float GetRadarMagnitude()
    {
        float sum = 0f;
        foreach (PartsConst p in EquippedParts(true, true, true))
        {
            if (p.partsSkillId == "RadarActive")
                sum += p.effectValue;
        }
        return sum;
    }

    /// <summary>
    /// One active skill per equipped part that grants one: magnitude is the part's effect value
    /// and the cooldown its second effect value (30 s when that is not set).
    /// </summary>
    public List<ActiveSkillData> GetActiveSkillList()
    {
        List<ActiveSkillData> skills = new List<ActiveSkillData>();
        foreach (PartsConst p in EquippedParts(true, true, true))
        {
            if (string.IsNullOrEmpty(p.partsSkillId))
                continue;
            ActiveSkillData skill = new ActiveSkillData();
            skill.partsSkillId = p.partsSkillId;
            skill.skillIcon = p.GetSkillIcon();
            skill.magnitude = p.effectValue;
            skill.coolTime = p.effectValue2 > 0f ? p.effectValue2 : 30f;
            skills.Add(skill);
        }
        return skills;
    }

    /// <summary>
    /// Skill icons of the ship: the type's standard skills, then the skills of its parts, then the
    /// main skills of its crew. markIndex is where the crew icons begin.
    /// </summary>
    public List<Sprite> GetSkillIconList(out int markIndex)
    {
        List<Sprite> icons = new List<Sprite>();
        StarShipConst shipConst = ConstData<StarShipConst>.dict[shipId];
        if (shipConst.standardSkillIcons != null)
            icons.AddRange(shipConst.standardSkillIcons);
        foreach (PartsConst p in EquippedParts(true, true, true))
        {
            Sprite icon = p.GetSkillIcon();
            if (icon != null)
                icons.Add(icon);
        }
        markIndex = icons.Count;
        for (int i = 0; i < crewList.Count; i++)
        {
            CrewData crew;
            CrewSkillConst skill;
            if (!string.IsNullOrEmpty(crewList[i]) && CrewData.dict.TryGetValue(crewList[i], out crew) && crew.skills.Count > 0
                && ConstData<CrewSkillConst>.dict != null && ConstData<CrewSkillConst>.dict.TryGetValue(crew.skills[0].skillId, out skill)
                && skill.skillIcon != null)
            {
                icons.Add(skill.skillIcon);
            }
        }
        return icons;
    }

    // ---- stats -------------------------------------------------------------------------------

    /// <summary>
    /// Sum, as a fraction, of the given crew skill over the crew aboard.
    /// </summary>
    float GetCrewBonus(string crewSkillId)
    {
        if (string.IsNullOrEmpty(crewSkillId))
            return 0f;
        float bonus = 0f;
        for (int i = 0; i < crewList.Count; i++)
        {
            CrewData crew;
            if (!string.IsNullOrEmpty(crewList[i]) && CrewData.dict.TryGetValue(crewList[i], out crew))
                bonus += crew.GetSkillEffect(crewSkillId) / 100f;
        }
        return bonus;
    }

    static float GetTechBonus(TechType techType)
    {
        if (DataClass.Instance == null || DataClass.Instance.userData == null || ConstData<TechConst>.dict == null)
            return 0f;
        TechConst tc;
        if (!ConstData<TechConst>.dict.TryGetValue(techType.ToString(), out tc))
            return 0f;
        UserData ud = DataClass.Instance.userData;
        TechData td = null;
        switch (techType)
        {
            case TechType.TechLaser: td = ud.techLaser; break;
            case TechType.TechMissile: td = ud.techMissile; break;
            case TechType.TechPulse: td = ud.techPulse; break;
            case TechType.TechDefense: td = ud.techDefense; break;
            case TechType.TechSpecial: td = ud.techSpecial; break;
        }
        return td == null ? 0f : tc.GetEffect(td.currentLevel.Val);
    }

    /// <summary>Addon families whose effect value means something other than defence.</summary>
    static readonly HashSet<string> specialFamilies = new HashSet<string> {
        "shield", "turret", "laserIon", "laserPierce", "booster", "antiEmp", "antiIon", "scanner" };

    /// <summary>
    /// Sum of the effect values of the plain parts of the list: parts that grant no skill and are
    /// of no special addon family.
    /// </summary>
    float SumEffect(List<string> list)
    {
        float sum = 0f;
        int rank;
        foreach (PartsConst p in PartsOf(list))
        {
            if (string.IsNullOrEmpty(p.partsSkillId) && !specialFamilies.Contains(GetFamily(p.id, out rank)))
                sum += p.effectValue;
        }
        return sum;
    }

    /// <summary>
    /// A damaged hull (50 or less) weakens the ship: the stats are scaled by 0.5 + hull / 100.
    /// </summary>
    float GetHullFactor()
    {
        return currentHullHp <= 50 ? 0.5f + Mathf.Max(0, currentHullHp) / 100f : 1f;
    }

    static string GetAttackCrewSkill(TechType techType)
    {
        switch (techType)
        {
            case TechType.TechLaser: return "CrewSkillLaser";
            case TechType.TechMissile: return "CrewSkillMissile";
            case TechType.TechPulse: return "CrewSkillPulse";
        }
        return null;
    }

    /// <summary>
    /// Attack as shown: (type atk + blueprint bonus + weapon effects) raised by the tech of the
    /// ship's line and the matching attack skill of its crew. Example: atk 20, blueprint 2,
    /// weapons 8, tech 0.1 and crew 0.05 give 30 * 1.15 = 34.5.
    /// </summary>
    public float GetTotalUIAtk()
    {
        StarShipConst c = ConstData<StarShipConst>.dict[shipId];
        float baseAtk = c.atk + bprintBoostAtk + SumEffect(weaponList);
        return baseAtk * (1f + GetTechBonus(c.techType) + GetCrewBonus(GetAttackCrewSkill(c.techType))) * GetHullFactor();
    }

    /// <summary>
    /// Defence as shown: (type def + blueprint bonus + addon effects) raised by the defence tech and
    /// the crew's defence skill.
    /// </summary>
    public float GetTotalUIDef()
    {
        StarShipConst c = ConstData<StarShipConst>.dict[shipId];
        float baseDef = c.def + bprintBoostDef + SumEffect(addonList);
        return baseDef * (1f + GetTechBonus(TechType.TechDefense) + GetCrewBonus("CrewSkillDefense")) * GetHullFactor();
    }

    /// <summary>
    /// Evasion as shown: (type evade + blueprint bonus + thruster effects) raised by the crew's
    /// pilot skill.
    /// </summary>
    public float GetTotalUIEvade()
    {
        StarShipConst c = ConstData<StarShipConst>.dict[shipId];
        float baseEvade = c.evade + bprintBoostEvade + SumEffect(thrusterList);
        return baseEvade * (1f + GetCrewBonus("CrewSkillPilot")) * GetHullFactor();
    }

    public float GetTotalAtk()
    {
        return GetTotalUIAtk();
    }

    public float GetTotalDef()
    {
        return GetTotalUIDef();
    }

    public float GetTotalEvade()
    {
        return GetTotalUIEvade();
    }

    /// <summary>
    /// Fire rate bonus in percent (Launcher breakSpeed): the effect values of "p-booster-nn"
    /// addons.
    /// </summary>
    public float GetTotalAtkSpeed()
    {
        return SumFamily("booster");
    }

    /// <summary>EMP resistance: the effect values of "p-antiEmp-nn" addons.</summary>
    public float GetTotalEmpDef()
    {
        return SumFamily("antiEmp");
    }

    /// <summary>Ion resistance: the effect values of "p-antiIon-nn" addons.</summary>
    public float GetTotalIonDef()
    {
        return SumFamily("antiIon");
    }

    /// <summary>Drop boost in percent: the effect values of "p-scanner-nn" addons.</summary>
    public float GetTotalDrop()
    {
        return SumFamily("scanner");
    }

    float SumFamily(string family)
    {
        float sum = 0f;
        int rank;
        foreach (PartsConst p in PartsOf(addonList))
        {
            if (GetFamily(p.id, out rank) == family)
                sum += p.effectValue;
        }
        return sum;
    }
}
