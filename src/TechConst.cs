/*
 * Holds per-tech tuning read through the ConstData base: curves giving effect, upgrade time and
 * mineral and gas cost per level, plus a level cap, icon and text. The static helpers map a tech
 * index from 0 to 4 onto one name, which serves both as the dictionary key and as the timer name,
 * so a single index finds a tech's data and its upgrade timer.
 */
using UnityEngine;

[System.Serializable]
public class TechConst : ConstData<TechConst>
{
    public AnimationCurve upgradeCostMineralCurve;
    public AnimationCurve upgradeCostGasCurve;
    public int maxLevel;
    public AnimationCurve techBonusCurve;
    public AnimationCurve techUpgradeTimeCurve;
    public Sprite techIconSprite;
    public string effectStrFormat;
    public string techDesc;

    public float GetEffect(int currentLevel)
    {
        return Mathf.Round(this.techBonusCurve.Evaluate(currentLevel) * 100f) / 100f;
    }

    public float GetUpgradeTime(int currentLevel)
    {
        return Mathf.Round(this.techUpgradeTimeCurve.Evaluate(currentLevel));
    }

    public DCCost[] GetLevelUpCost(int currentLevel)
    {
        if (currentLevel < this.maxLevel)
        {
            // The cast drops the fraction, so a curve value of 150.7 gives a cost of 150; a zero
            // gas cost leaves gas out of the array.
            int val = (int)this.upgradeCostMineralCurve.Evaluate(currentLevel);
            int num = (int)this.upgradeCostGasCurve.Evaluate(currentLevel);
            if (num == 0)
            {
                return new DCCost[]
                {
                    new DCCost(DCCostType.Mineral, val)
                };
            }
            return new DCCost[]
            {
                new DCCost(DCCostType.Mineral, val),
                new DCCost(DCCostType.Gas, num)
            };
        }
        else
        {
            return new DCCost[]
            {
                new DCCost(DCCostType.notAvailable, 0)
            };
        }
    }

    public static TechConst GetTechConst(int num)
    {
        // Any index outside 0 to 4 returns null rather than throwing.
        switch (num)
        {
            case 0:
                return TechConst.dict["TechLaser"];
            case 1:
                return TechConst.dict["TechMissile"];
            case 2:
                return TechConst.dict["TechPulse"];
            case 3:
                return TechConst.dict["TechDefense"];
            case 4:
                return TechConst.dict["TechSpecial"];
            default:
                return null;
        }
    }

    public static string GetTechTimerName(int num)
    {
        switch (num)
        {
            case 0:
                return "TechLaser";
            case 1:
                return "TechMissile";
            case 2:
                return "TechPulse";
            case 3:
                return "TechDefense";
            case 4:
                return "TechSpecial";
            default:
                return null;
        }
    }
}

public class TechConstLoader : ConstDataLoader<TechConst>
{

}
