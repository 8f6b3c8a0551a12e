using System;
using UnityEngine;

/// <summary>
/// Constant data of one stage: its fleets, goals, win condition, map, time limit and dialogue.
/// </summary>
[Serializable]
public class StageConst : ConstData<StageConst>
{
    public enum GoalType
    {
        move,
        destroy,
        protect,
        destroyAll,
        survive
    }

    /// <summary>
    /// survival: the enemies are on the none team and fight everyone; team: alliance against enemy.
    /// </summary>
    public enum StageType
    {
        survival,
        team
    }

    /// <summary>
    /// One goal of the stage. targetName names the scene object the goal is about (the ship or
    /// base to destroy or protect, the waypoint to reach); a move goal without one gets a marker
    /// at position. fieldTime is the battlefield boundary time for the goal (0 plays without a
    /// boundary).
    /// </summary>
    [Serializable]
    public class StageGoal
    {
        public GoalType goalType;
        public float fieldTime;
        public string targetName;
        public Vector3 position;
    }

    /// <summary>
    /// What decides the stage: the named objects to destroy for a destroy goal and to keep alive
    /// for a protect goal, and the other checks CosmicRuler makes when a ship dies or time runs out.
    /// </summary>
    [Serializable]
    public class WinCondition
    {
        public string[] specObjToDestroy;
        public string[] specObjToProtect;

        /// <summary>
        /// Number of specObjToDestroy objects still in the scene.
        /// </summary>
        public int GetCountToDestroy()
        {
            int count = 0;
            if (specObjToDestroy == null)
                return 0;
            for (int i = 0; i < specObjToDestroy.Length; i++)
            {
                if (FindSceneObject(specObjToDestroy[i]) != null)
                    count++;
            }
            return count;
        }

        public bool CheckToDestroy()
        {
            return GetCountToDestroy() == 0;
        }

        /// <summary>
        /// True while every object to protect is still there. With none named, the current goal
        /// target is the one to protect; without a goal target there is nothing to lose.
        /// </summary>
        public bool CheckToSurvive()
        {
            if (specObjToProtect != null && specObjToProtect.Length > 0)
            {
                for (int i = 0; i < specObjToProtect.Length; i++)
                {
                    if (FindSceneObject(specObjToProtect[i]) == null)
                        return false;
                }
                return true;
            }
            if (CosmicRuler.Instance == null || !IsProtectGoal())
                return true;
            return CosmicRuler.Instance.GetGoalTarget() != null;
        }

        /// <summary>
        /// True when no enemy ship is left; enemies of survival stages are on the none team.
        /// </summary>
        public bool CheckDefeatAll()
        {
            if (CosmicRuler.Instance == null || CosmicRuler.Instance.ssMaker == null)
                return false;
            DCTeamType enemyTeam = (GameData.currentStageConst != null && GameData.currentStageConst.stageType == StageType.survival) ? DCTeamType.none : DCTeamType.enemy;
            return CosmicRuler.Instance.ssMaker.GetShipCountAtTeam(enemyTeam) == 0;
        }

        /// <summary>
        /// Decides a stage whose time ran out, by the goal being played: survive and protect are
        /// won if what had to be kept is still there, destroyAll and destroy only if their targets
        /// are gone, and move is lost.
        /// </summary>
        public bool CheckWin()
        {
            StageConst stage = GameData.currentStageConst;
            if (stage == null || stage.goal == null || stage.goal.Length == 0)
                return false;
            int level = Mathf.Clamp(GameData.goalClearLevel, 0, stage.goal.Length - 1);
            switch (stage.goal[level].goalType)
            {
                case GoalType.survive:
                case GoalType.protect:
                    return CheckToSurvive();
                case GoalType.destroyAll:
                    return CheckDefeatAll();
                case GoalType.destroy:
                    return CheckToDestroy();
            }
            return false;
        }

        // Whether the goal being played is a protect goal, whose target must stay alive.
        static bool IsProtectGoal()
        {
            StageConst stage = GameData.currentStageConst;
            if (stage == null || stage.goal == null || stage.goal.Length == 0)
                return false;
            int level = Mathf.Clamp(GameData.goalClearLevel, 0, stage.goal.Length - 1);
            return stage.goal[level].goalType == GoalType.protect;
        }
    }

    /// <summary>
    /// Dialogue ids (DlgConst) shown before and after the battle; empty skips the dialogue.
    /// </summary>
    [Serializable]
    public class ScenarioInfo
    {
        public string introDlg;
        public string outroDlg;
    }

    /// <summary>
    /// A fixed fleet of the stage: its id and the ship ids it is made of.
    /// </summary>
    [Serializable]
    public class SpaceFleetInfo
    {
        public string id;
        public string[] shipConstID;
    }

    public string stageName;
    /// <summary>
    /// When set, stageName is a localization key.
    /// </summary>
    public bool isLocalizeName;
    public StageType stageType;
    /// <summary>
    /// Map id; empty picks a random map-p-01..09.
    /// </summary>
    public string mapID;
    public DCResourceObject planetSpr;
    public Color planetColorTint;

    /// <summary>
    /// Fleets on each side; the player's main fleet counts in playerSideFleetNum.
    /// </summary>
    public int playerSideFleetNum;
    public int enemySideFleetNum;
    /// <summary>
    /// Ship ids enemy fleets are drawn from; empty gives random ships.
    /// </summary>
    public string[] enemyShipIDs;
    public SpaceFleetInfo[] spaceFleetInfo;

    /// <summary>
    /// At least one goal: goal[0] is read without a check.
    /// </summary>
    public StageGoal[] goal;
    public WinCondition winCondition;
    /// <summary>
    /// Seconds for the protect, destroyAll and survive goals; 0 means no time limit.
    /// </summary>
    public float timeLimits;
    public ScenarioInfo scenarioInfo;

    /// <summary>
    /// Number of fleets on the field, both sides together.
    /// </summary>
    public int GetTotalShipCount()
    {
        return playerSideFleetNum + enemySideFleetNum;
    }

    /// <summary>
    /// The scene object of goal num: the object named by the goal (for a destroy goal without a
    /// name, the first target of the win condition still there); a move goal with neither gets a
    /// new marker object at the goal's position. Null when there is none.
    /// </summary>
    public Transform GetObjectFromGoal(int num)
    {
        if (goal == null || num < 0 || num >= goal.Length)
            return null;
        StageGoal g = goal[num];

        Transform target = FindSceneObject(g.targetName);
        if (target != null)
            return target;

        if (g.goalType == GoalType.destroy && winCondition != null && winCondition.specObjToDestroy != null)
        {
            for (int i = 0; i < winCondition.specObjToDestroy.Length; i++)
            {
                target = FindSceneObject(winCondition.specObjToDestroy[i]);
                if (target != null)
                    return target;
            }
        }

        if (g.goalType == GoalType.move)
        {
            GameObject marker = new GameObject(string.IsNullOrEmpty(g.targetName) ? "goal-" + num : g.targetName);
            marker.transform.position = g.position;
            return marker.transform;
        }
        return null;
    }

    /// <summary>
    /// The fixed fleet with this id, or null.
    /// </summary>
    public SpaceFleetInfo GetSpaceFleetInfoFromID(string fleetId)
    {
        if (spaceFleetInfo == null)
            return null;
        for (int i = 0; i < spaceFleetInfo.Length; i++)
        {
            if (spaceFleetInfo[i].id == fleetId)
                return spaceFleetInfo[i];
        }
        return null;
    }

    // Active scene object with this exact name, or null.
    static Transform FindSceneObject(string objName)
    {
        if (string.IsNullOrEmpty(objName))
            return null;
        Transform[] all = UnityEngine.Object.FindObjectsOfType<Transform>();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i] != null && all[i].name == objName)
                return all[i];
        }
        return null;
    }
}
