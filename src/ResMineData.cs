using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A resource mine (mineral or gas) of the player. Levels are stored from 0 and shown from 1.
/// The mine's tuning (_mineConst) is saved with it and refreshed from AppData by
/// UserData.DataInit; crewUIDList has one entry per crew seat, empty for a free seat.
/// </summary>
[Serializable]
public class ResMineData
{
    /// <summary>
    /// Tuning of one mine type. Tables are indexed by level (or capacity level) and their last
    /// entry is used beyond their end.
    /// </summary>
    [Serializable]
    public class MineConst
    {
        /// <summary>Value a seated crew member's onBoardUId takes.</summary>
        public string crewOnBoardID;
        public DCResourceObject mineShowcaseSpr = new DCResourceObject();
        public int maxLevel = 10;
        public int maxCapacityLevel = 8;
        public float[] mineSpeedPerMin = { 10f, 15f, 22f, 32f, 45f, 60f, 80f, 100f, 130f, 170f };
        public int[] capacity = { 10000, 20000, 40000, 80000, 150000, 300000, 500000, 1000000 };
        /// <summary>Mines that must be owned before the next level-up.</summary>
        public int[] mineForUpgrade = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        public int[] crewMaxNum = { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5 };
        public DCCost[] levelUpCost = { new DCCost(DCCostType.Gas, 1000) };
        public DCCost[] capacityLevelUpCost = { new DCCost(DCCostType.Mineral, 2000) };
    }

    public DCInt mineNum = new DCInt();
    public DCInt level = new DCInt();
    public DCInt capacityLevel = new DCInt();
    public List<string> crewUIDList = new List<string>();
    public MineConst _mineConst;

    public ResMineData(MineConst mineConst)
    {
        DataInit(mineConst);
    }

    /// <summary>
    /// Takes the tuning and gives the crew list one seat per crew member the level allows.
    /// </summary>
    public void DataInit(MineConst mineConst)
    {
        if (mineConst != null)
            _mineConst = mineConst;
        if (crewUIDList == null)
            crewUIDList = new List<string>();
        int seats = GetCrewMaxNum();
        while (crewUIDList.Count < seats)
        {
            crewUIDList.Add(string.Empty);
        }
    }

    static T At<T>(T[] table, int index)
    {
        return table[Mathf.Clamp(index, 0, table.Length - 1)];
    }

    public int GetCapacity()
    {
        return At(_mineConst.capacity, capacityLevel.Val);
    }

    public float GetMineSpeedPerMin()
    {
        return At(_mineConst.mineSpeedPerMin, level.Val);
    }

    /// <summary>
    /// Sum of the mining skill of the seated crew, as a fraction (0.25 is 25%).
    /// </summary>
    public float GetCrewBonus()
    {
        float bonus = 0f;
        for (int i = 0; i < crewUIDList.Count; i++)
        {
            if (!string.IsNullOrEmpty(crewUIDList[i]) && CrewData.dict.ContainsKey(crewUIDList[i]))
            {
                bonus += CrewData.dict[crewUIDList[i]].GetSkillEffect("CrewSkillMining") / 100f;
            }
        }
        return bonus;
    }

    public int GetCrewMaxNum()
    {
        return At(_mineConst.crewMaxNum, level.Val);
    }

    public int GetMineForUpgrade()
    {
        return At(_mineConst.mineForUpgrade, level.Val);
    }

    /// <summary>
    /// Cost of the next level: the table entry times the next level. Example: 1000 gas at level 0
    /// costs 1000, at level 2 costs 3000. At the top level it is not available.
    /// </summary>
    public DCCost GetLevelUpCost()
    {
        if (level.Val >= _mineConst.maxLevel - 1)
            return new DCCost(DCCostType.notAvailable);
        DCCost c = At(_mineConst.levelUpCost, level.Val);
        return new DCCost(c.type, c.amount * (level.Val + 1));
    }

    public DCCost GetCapacityLevelUpCost()
    {
        if (capacityLevel.Val >= _mineConst.maxCapacityLevel - 1)
            return new DCCost(DCCostType.notAvailable);
        DCCost c = At(_mineConst.capacityLevelUpCost, capacityLevel.Val);
        return new DCCost(c.type, c.amount * (capacityLevel.Val + 1));
    }
}
