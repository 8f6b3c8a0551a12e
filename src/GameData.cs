using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of the battle being played, shared by the battle scripts: mode, stage, enemy and fleet
/// statistics, radar and warp. isPVPMode is 0 for the campaign, 1 for PvP survival and 2 for PvP
/// team battle.
/// </summary>
public static class GameData
{
    public enum BattleState
    {
        ready,
        intro,
        play,
        end,
    }

    /// <summary>
    /// The fleet's warp gauge. It fills by rechargeRate * 10 points a second of game time while
    /// isEnable is set (0.1 fills the 100 points in 100 s), and a warp spends it.
    /// </summary>
    public class WarpData
    {
        public int warpFull = 100;
        public float rechargeRate;
        public bool isEnable;

        private float _gauge;
        private float _lastTime;

        public WarpData(float rechargeRate)
        {
            this.rechargeRate = rechargeRate;
            _lastTime = Time.time;
        }

        public float currentGauge
        {
            get
            {
                float now = Time.time;
                if (isEnable && _gauge < warpFull)
                {
                    _gauge = Mathf.Min(warpFull, _gauge + (now - _lastTime) * rechargeRate * 10f);
                    if (_gauge >= warpFull && DataClass.Instance != null)
                    {
                        DataClass.Instance.OnFleetWarpGaugeStateChange.doAction(true);
                    }
                }
                _lastTime = now;
                return _gauge;
            }
        }

        /// <summary>
        /// Spends the whole gauge; with refill set it is filled instead.
        /// </summary>
        public void ConsumeWarpGauge(bool refill)
        {
            float before = currentGauge;
            _gauge = refill ? warpFull : 0f;
            if (DataClass.Instance != null && (before >= warpFull) != (_gauge >= warpFull))
            {
                DataClass.Instance.OnFleetWarpGaugeStateChange.doAction(_gauge >= warpFull);
            }
        }
    }

    public static int isPVPMode;
    public static bool isGameStart;
    public static BattleState currentBattleState;
    public static StageConst currentStageConst;
    public static MapConst currentMapConst;
    public static GalaxyConst currentGalaxyConst;
    public static WarpData warpData;
    public static RespawnPoints respawn;

    /// <summary>Set by BattleShipController: the fleet the player steers.</summary>
    public static Transform playerFleet;
    public static Transform lastDestroyedShip;

    public static DCFloat horizontalAxis = new DCFloat();
    public static DCFloat verticalAxis = new DCFloat();

    public static bool isBoost;
    public static bool isFleetDrag;
    public static bool isFullScreenAdsDisplayed;
    public static bool isStopAI;
    public static bool isPlayerInWarpAnim;
    public static bool isRecoverFleet;
    public static bool enableReturnToGamePause;
    public static bool isMiningCollectBlock;

    public static DCInt currentDestroyShip = new DCInt();
    public static DCInt currentStageShip = new DCInt();
    public static DCInt currentEnemyShip = new DCInt();
    public static DCInt currentAllianceShip = new DCInt();

    /// <summary>Index of the goal being played in currentStageConst.goal.</summary>
    public static int goalClearLevel;
    public static int currentStageMaxShip;
    public static int lastRank;
    public static int currentPVPModeScore;
    public static int correctionPVPWinCount;
    public static int radarLevel;

    private static float _startTime;

    /// <summary>
    /// Time.time when the battle started (BattleEnd adds the span to totalPlayTime). Setting it
    /// marks a new battle, so the battle reports are made afresh for the current fleet.
    /// </summary>
    public static float startTime
    {
        get { return _startTime; }
        set
        {
            _startTime = value;
            BattleReport.StartBattle();
        }
    }
    public static float stageRadius;
    /// <summary>Drop boost of the fleet in percent (ShipBonusDataUpdate).</summary>
    public static float dropBoost;
    public static float currentDropRate;

    public static int AvgAtk;
    public static int AvgDef;
    public static int AvgEvade;
    public static int AvgHP;

    public static int bonusAtk;
    public static int bonusDef;
    public static int bonusEvade;
    public static int bonusAtkSpeed;
    public static int galaxyPenaltyEvade;

    public static int enemyAtk;
    public static int enemyDef;
    public static int enemyEvade;
    public static int enemyHP;
    public static int enemySP;
    public static int enemyBossAtk;
    public static int enemyBossDef;
    public static int enemyBossEvade;
    public static int enemyBossHP;
    public static int enemyBossSP;
    public static int fortressAtk;
    public static int fortressHP;

    private static List<TrackingPointForMap> mapPoints = new List<TrackingPointForMap>();
    private static List<Transform> teamFleets = new List<Transform>();

    public static void AddMapPoint(TrackingPointForMap point)
    {
        if (!mapPoints.Contains(point))
            mapPoints.Add(point);
    }

    public static void RemoveMapPoint(TrackingPointForMap point)
    {
        mapPoints.Remove(point);
    }

    public static int CountMapPoint()
    {
        return mapPoints.Count;
    }

    /// <summary>
    /// The map point at index, or null when the index is out of range.
    /// </summary>
    public static TrackingPointForMap GetMapPoint(int index)
    {
        if (index < 0 || index >= mapPoints.Count)
            return null;
        return mapPoints[index];
    }

    public static void AddTeamFleet(Transform fleet)
    {
        if (!teamFleets.Contains(fleet))
            teamFleets.Add(fleet);
    }

    public static void RemoveTeamFleet(Transform fleet)
    {
        teamFleets.Remove(fleet);
    }

    public static void ClearTeamFleet()
    {
        teamFleets.Clear();
    }

    public static int GetCountFromTeamFleetList()
    {
        return teamFleets.Count;
    }

    public static Transform GetObjectFromTeamFleet(int index)
    {
        return teamFleets[index];
    }

    /// <summary>
    /// Radar range of the player fleet: 1000 plus 250 per radar level; squared when asked, to
    /// compare with sqrMagnitude.
    /// </summary>
    public static float GetRadarScale(bool isSquared)
    {
        float range = 1000f + radarLevel * 250f;
        return isSquared ? range * range : range;
    }

    /// <summary>
    /// Radar range of an allied team fleet: the base 1000, squared when asked.
    /// </summary>
    public static float GetTeamRadarScale(bool isSquared)
    {
        float range = 1000f;
        return isSquared ? range * range : range;
    }

    /// <summary>
    /// A duration shortened by a percent bonus: baseTime * 100 / (100 + bonus). Example: 10 s with
    /// bonus 25 gives 8 s.
    /// </summary>
    public static float GetDecelerationTime(int baseTime, float bonusPercent)
    {
        return baseTime * 100f / (100f + Mathf.Max(0f, bonusPercent));
    }

    /// <summary>
    /// Campaign progress from 0 (first stage of the first galaxy) to 1 (tenth stage of the tenth).
    /// </summary>
    private static float GetCampaignProgress()
    {
        if (DataClass.Instance == null || DataClass.Instance.userData == null)
            return 0f;
        UserData ud = DataClass.Instance.userData;
        return Mathf.Clamp01((Mathf.Max(0, ud.lastPlayedGalaxy) * 10 + Mathf.Max(0, ud.lastPlayedStage)) / 99f);
    }

    /// <summary>
    /// An enemy stat that grows with campaign progress t (0..1):
    /// baseValue + perStage * (1 + growth * t^curve). Example: (0, 14, 2, 1.5) gives 14 on the
    /// first stage and 42 on the last.
    /// </summary>
    public static int GetProportionalValue(int baseValue, int perStage, float growth = 1f, float curve = 1f)
    {
        float t = GetCampaignProgress();
        return baseValue + Mathf.RoundToInt(perStage * (1f + growth * Mathf.Pow(t, curve)));
    }

    /// <summary>
    /// A value that grows with the player's level: baseValue + level * rate, kept within
    /// minValue..maxValue. The default is the drop rate: 2 at level 0, 8 at level 60.
    /// </summary>
    public static float GetPVPProportionalValue(float baseValue = 2f, float minValue = 1f, float maxValue = 8f, float rate = 0.1f)
    {
        int level = 0;
        if (DataClass.Instance != null && DataClass.Instance.userData != null)
            level = DataClass.Instance.userData.playerLevel.Level;
        return Mathf.Clamp(baseValue + level * rate, minValue, maxValue);
    }
}
