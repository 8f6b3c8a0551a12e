using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What one ship of the player's current fleet did in the battle being played: damage dealt and
/// taken, kills, score and the experience its crew earned per skill. dict (by ship UID) and list
/// hold one report per ship of the fleet; StartBattle makes them when a battle starts
/// (GameData.startTime is set). The static fields sum up the whole battle.
/// </summary>
public class BattleReport
{
    /// <summary>
    /// Experience a crew member of the ship earned, per skill index, and the levels it gained when
    /// the experience was handed over.
    /// </summary>
    public class CrewReport
    {
        public string _crewUId;
        public List<int> _earnedExp = new List<int>();
        public List<int> _earnedLevel = new List<int>();
    }

    public static Dictionary<string, BattleReport> dict = new Dictionary<string, BattleReport>();
    public static List<BattleReport> list = new List<BattleReport>();

    public static bool isPlayerWin;
    public static bool hasMineralMineDiscoved;
    public static bool hasGasMineDiscoved;
    /// <summary>Blueprint found in the battle: 0 none, 1..3 = B, A, S.</summary>
    public static int discovedBluePrint;
    /// <summary>Player experience earned in the battle.</summary>
    public static int earnExp;

    public string _shipUId;
    public int _dealDamage;
    public int _takeDamage;
    public int _defeatCount;
    public int _score;
    public bool _isDefeated;
    public List<CrewReport> _crewReport = new List<CrewReport>();

    /// <summary>
    /// Hull points the ship loses for this battle: 50 if destroyed, 10 if it took damage, never
    /// more than it has left.
    /// </summary>
    public int _hullDamage
    {
        get
        {
            int damage = _isDefeated ? 50 : (_takeDamage > 0 ? 10 : 0);
            StarShipData data;
            if (StarShipData.dict.TryGetValue(_shipUId, out data))
                damage = Mathf.Min(damage, Mathf.Max(0, data.currentHullHp));
            return damage;
        }
    }

    public BattleReport(StarShipData ship)
    {
        _shipUId = ship.shipUId;
        for (int i = 0; i < ship.crewList.Count; i++)
        {
            CrewData crew;
            if (!string.IsNullOrEmpty(ship.crewList[i]) && CrewData.dict.TryGetValue(ship.crewList[i], out crew))
            {
                CrewReport report = new CrewReport();
                report._crewUId = crew.crewUId;
                for (int k = 0; k < crew.skills.Count; k++)
                {
                    report._earnedExp.Add(0);
                    report._earnedLevel.Add(0);
                }
                _crewReport.Add(report);
            }
        }
    }

    /// <summary>
    /// Clears the totals and makes one report for each ship placed in the player's current fleet.
    /// </summary>
    public static void StartBattle()
    {
        dict.Clear();
        list.Clear();
        isPlayerWin = false;
        hasMineralMineDiscoved = false;
        hasGasMineDiscoved = false;
        discovedBluePrint = 0;
        earnExp = 0;

        if (DataClass.Instance == null || DataClass.Instance.userData == null)
            return;
        UserData ud = DataClass.Instance.userData;
        int fleetNum = ud.currentFleetNum.Val;
        for (int i = 0; i < ud.shipList.Count; i++)
        {
            StarShipData ship = ud.shipList[i];
            if (ship.formationPos[fleetNum] != IntVector2.noPoint && !dict.ContainsKey(ship.shipUId))
            {
                BattleReport report = new BattleReport(ship);
                dict.Add(ship.shipUId, report);
                list.Add(report);
            }
        }
    }

    /// <summary>
    /// Credits exp to every crew skill with this id on the ship.
    /// </summary>
    public void CrewEarnedExp(int exp, string skillId)
    {
        for (int i = 0; i < _crewReport.Count; i++)
        {
            CrewData crew;
            if (!CrewData.dict.TryGetValue(_crewReport[i]._crewUId, out crew))
                continue;
            for (int k = 0; k < crew.skills.Count && k < _crewReport[i]._earnedExp.Count; k++)
            {
                if (crew.skills[k].skillId == skillId)
                    _crewReport[i]._earnedExp[k] += exp;
            }
        }
    }

    /// <summary>
    /// Hands the crew experience of every report to the crew, raised by the exp boost, and records
    /// the levels each skill gained in _earnedLevel.
    /// </summary>
    public static void CrewEarnedExpToUserData()
    {
        float boost = 1f + (DataClass.Instance != null ? DataClass.Instance.GetExpBoost() : 0f);
        for (int r = 0; r < list.Count; r++)
        {
            for (int i = 0; i < list[r]._crewReport.Count; i++)
            {
                CrewReport report = list[r]._crewReport[i];
                CrewData crew;
                if (!CrewData.dict.TryGetValue(report._crewUId, out crew))
                    continue;
                for (int k = 0; k < crew.skills.Count && k < report._earnedExp.Count; k++)
                {
                    if (report._earnedExp[k] <= 0)
                        continue;
                    LevelExp levelExp = crew.skills[k].levelExp;
                    int before = levelExp.Level;
                    levelExp.Exp = levelExp.Exp + Mathf.RoundToInt(report._earnedExp[k] * boost);
                    report._earnedLevel[k] = levelExp.Level - before;
                    report._earnedExp[k] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Hands earnExp to the player's level as it is: the exp boost is already in each enemy's
    /// destroyExp (AIManager).
    /// </summary>
    public static void PlayerEarnedExpTpUserData()
    {
        if (DataClass.Instance == null || earnExp <= 0)
            return;
        PlayerLevelExp playerLevel = DataClass.Instance.userData.playerLevel;
        playerLevel.Exp = playerLevel.Exp + earnExp;
        earnExp = 0;
    }

    public static int GetTotalScore()
    {
        int total = 0;
        for (int i = 0; i < list.Count; i++)
        {
            total += list[i]._score;
        }
        return total;
    }
}
