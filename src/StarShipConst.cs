using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Constant data of one ship type: stats, slots, costs, unlock rules and resources. Ids start with
/// the family prefix (s-laser, s-ion, ...) that StarShipConstLoader sorts the weapon lists by.
/// </summary>
[System.Serializable]
public class StarShipConst : ConstData<StarShipConst>
{
    // Per-weapon lists, filled by StarShipConstLoader.LoadComplete.
    public static List<StarShipConst> laserList;
    public static List<StarShipConst> missileList;
    public static List<StarShipConst> pulseList;
    public static List<StarShipConst> defenseList;
    public static List<StarShipConst> specialList;

    public StarShipType shipType;
    public TechType techType;
    public bool isBoss;

    public string shipDefaultName;
    /// <summary>
    /// When set, shipDefaultName is a localization key rather than the name itself.
    /// </summary>
    public bool isLocalizedName;
    public string shipDesc;

    public DCResourceObject shipPrefabRsc;
    /// <summary>
    /// Launcher prefab fitted on the ship; an empty path means the ship carries none.
    /// </summary>
    public DCResourceObject shipLauncherPrefabRsc;
    public DCResourceObject shipShowcaseSpr;
    public Sprite[] standardSkillIcons;

    public DCCost[] unlockCost;
    /// <summary>
    /// Needs at least one entry: the build lists sort ships by the amount of the first one.
    /// </summary>
    public DCCost[] buildCost;
    /// <summary>
    /// Build (or upgrade into this ship) time in seconds.
    /// </summary>
    public float buildDuration;
    public UnlockCondition unlockCond;
    /// <summary>
    /// Part ids that must be unlocked before this ship can be unlocked.
    /// </summary>
    public string[] preEquipParts;

    public int atk;
    public int def;
    public int evade;
    public float fullHp;
    public float fullSp;
    public int reqSupply;

    /// <summary>
    /// Cells the ship takes in a formation grid, width (x) by depth (y).
    /// </summary>
    public IntVector2 shipArea;

    public int slotNumWeapon;
    public int slotNumAddon;
    public int slotNumCrew;
    public int slotNumThruster;
    public int weaponSlotPosType;
    public int thrustSlotPosType;
    /// <summary>
    /// Part categories (indexes of PartsConst.categoryList) each slot kind accepts.
    /// </summary>
    public int[] availableWeaponList;
    public int[] availableAddonList;
    public int[] availableThrustList;

    public int destroyScore;
    public float destroyExp;
    public List<StarShipDropItem> dropItems;

    /// <summary>
    /// True for the first ship of a build tree, the one that can be built without upgrading.
    /// </summary>
    public bool IsRootShip()
    {
        string treeId;
        if (BuildTreeConst.buildRootDict == null || !BuildTreeConst.buildRootDict.TryGetValue(id, out treeId))
            return false;
        BuildTreeConst tree;
        if (ConstData<BuildTreeConst>.dict == null || !ConstData<BuildTreeConst>.dict.TryGetValue(treeId, out tree))
            return false;
        return tree.buildTreeList != null && tree.buildTreeList.Count > 0 && tree.buildTreeList[0].myId == id;
    }

    public int GetShipUnlockState()
    {
        string idStr;
        return GetShipUnlockState(out idStr);
    }

    /// <summary>
    /// 1: unlocked, so it can be built. 0: not a player ship (a boss, or in no build tree).
    /// Locked: -1 can be unlocked now, -2 could be but its unlock cost is not available, -3 needs
    /// the previous ship of its tree (idStr), -4 needs a part (idStr), -5 needs a tech level.
    /// The requirements are checked in the order tech, part, previous ship.
    /// </summary>
    public int GetShipUnlockState(out string idStr)
    {
        idStr = string.Empty;
        if (isBoss || BuildTreeConst.buildRootDict == null || !BuildTreeConst.buildRootDict.ContainsKey(id))
            return 0;

        UserData ud = DataClass.Instance.userData;
        if (ud.unlockedItemList.Contains(id))
            return 1;

        if (unlockCond != null && !unlockCond.IsUnlockable())
            return -5;

        if (preEquipParts != null && preEquipParts.Length > 0)
        {
            string lockedPart = ud.GetLockItemAtFirst(preEquipParts);
            if (!string.IsNullOrEmpty(lockedPart))
            {
                idStr = lockedPart;
                return -4;
            }
        }

        if (!ud.IsPrevItemUnlocked(id))
        {
            idStr = BuildTreeConst.GetPrevShipId(id);
            return -3;
        }

        if (unlockCost != null)
        {
            for (int i = 0; i < unlockCost.Length; i++)
            {
                if (unlockCost[i].type == DCCostType.notAvailable)
                    return -2;
            }
        }
        return -1;
    }
}
