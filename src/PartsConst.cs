using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Constant data of one part: the slot it fits, its category in the part screens, costs, build
/// time, unlock rule, effect and resources. Part ids key the user's item counts, unlocks and build
/// timers.
/// </summary>
[System.Serializable]
public class PartsConst : ConstData<PartsConst>
{
    // Filled by PartsConstLoader.LoadComplete, each in id order.
    /// <summary>
    /// Parts by categoryNum: categoryList[n] holds every part of category n (empty when none).
    /// </summary>
    public static List<PartsConst>[] categoryList;
    public static List<PartsConst> weaponList;
    public static List<PartsConst> addonList;
    public static List<PartsConst> thrustList;

    public PartsSlotType slotType;
    /// <summary>
    /// Section of the part build screen; 0 is the tech section, so parts use 1 and up.
    /// </summary>
    public int categoryNum;
    public TechType techType;

    public string partsName;
    public string partsDesc;
    public DCResourceObject partsIconRsc;
    public DCResourceObject partsPrefabRsc;

    public DCCost[] unlockCost;
    public DCCost[] buildCost;
    /// <summary>
    /// Build time in seconds.
    /// </summary>
    public float buildTime;
    public UnlockCondition unlockCond;

    /// <summary>
    /// Strength of the part's effect, and the localization key of the format that shows it.
    /// </summary>
    public float effectValue;
    public string effectStrFormat;
    /// <summary>
    /// Second line of the effect (shown in brackets), with its own value and format key.
    /// </summary>
    public float effectValue2;
    public string effectStrFormat2;
    /// <summary>
    /// Id of the PartsSkillConst the part grants, or empty for none.
    /// </summary>
    public string partsSkillId;

    public string GetPartsEffectString()
    {
        return FormatEffect(effectStrFormat, effectValue);
    }

    public string GetPartsEffectString2()
    {
        return FormatEffect(effectStrFormat2, effectValue2);
    }

    /// <summary>
    /// Icon of the skill the part grants, or null when it grants none.
    /// </summary>
    public Sprite GetSkillIcon()
    {
        PartsSkillConst skill;
        if (string.IsNullOrEmpty(partsSkillId) || ConstData<PartsSkillConst>.dict == null
            || !ConstData<PartsSkillConst>.dict.TryGetValue(partsSkillId, out skill))
            return null;
        return skill.skillIcon;
    }

    static string FormatEffect(string format, float value)
    {
        if (string.IsNullOrEmpty(format))
            return string.Empty;
        return string.Format(Localization.Get(format), value);
    }
}
