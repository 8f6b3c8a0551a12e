/*
 * Runs the steps of a team PvP battle as methods that a PlayMaker state machine calls in turn.
 * GameInit picks the stage and map from the user's selected mode and field, loads the scene and
 * resets shared GameData counters and flags. Dialogue, intro, creation and ready steps follow,
 * then BattleStart opens play and BattleEnd stops, scores and reports it. The steps share state
 * only through the static GameData and the CosmicRuler singleton, so GameInit has to run first.
 * The dialogue steps and HasCrewLevelUp steer the machine by sending DLG_SKIP, YES or NO.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class FsmPVPTeam : MonoBehaviour 
{
	/// <summary>
	/// Indexed by userData.selectedTeamBattleField, so only 0 to 2 select a map; any other index
	/// throws in GameInit.
	/// </summary>
	string[] maps = new string[] {"map-pvp-team-01", "map-pvp-team-02", "map-pvp-team-03"};

    public void GameInit()
    {
        GameData.currentGalaxyConst = ConstData<GalaxyConst>.dict["pvp-team"];
        // The stage is the pvp-team galaxy's stageID entry at the selected battle mode, and the
        // same mode index sets the multiplier in ModeEffect.
        GameData.currentStageConst = ConstData<StageConst>.dict[GameData.currentGalaxyConst.stageID[DataClass.Instance.userData.selectedTeamBattleMode]];
		GameData.currentMapConst = ConstData<MapConst>.dict[maps[DataClass.Instance.userData.selectedTeamBattleField]];
        GameData.currentMapConst.sceneInfo.LoadScene();

        // Both sides count toward the total: with 3 player and 3 enemy fleets the stage starts
        // with 6 ships, 3 allied and 3 enemy.
        GameData.currentStageMaxShip = GameData.currentStageConst.playerSideFleetNum + GameData.currentStageConst.enemySideFleetNum;
        GameData.currentStageShip.Val = GameData.currentStageMaxShip;
        GameData.currentAllianceShip.Val = GameData.currentStageConst.playerSideFleetNum;
        GameData.currentEnemyShip.Val = GameData.currentStageConst.enemySideFleetNum;

        GameData.warpData = new GameData.WarpData(0.1f);
        GameData.isPlayerInWarpAnim = false;
        CosmicRuler.Instance.ActiveLine(false);

        GameData.currentDestroyShip.Val = 0;

        GameData.verticalAxis.Val = 0f;
        GameData.horizontalAxis.Val = 0f;

        GameData.isBoost = false;

        GameData.goalClearLevel = 0;
        // AI stays stopped and the game unstarted until BattleStart sets isGameStart.
        GameData.isStopAI = true;
        GameData.isFleetDrag = false;
        GameData.isGameStart = false;

        GameData.radarLevel = 0;
		GameData.isPVPMode = 2;

        GameData.ClearTeamFleet();

        GameData.bonusAtk = 0;
        GameData.bonusDef = 0;
        GameData.bonusEvade = 0;
        GameData.bonusAtkSpeed = 0;
        GameData.galaxyPenaltyEvade = 0;

        // Example: a dropBoost of 50 adds 0.5 inside the bracket, so with a mine boost of 0 the
        // proportional value is multiplied by 1.5.
        GameData.currentDropRate = GameData.GetPVPProportionalValue() * (1f + (DataClass.Instance.GetMineBoost() + GameData.dropBoost * 0.01f));

        // The control tip is added only while the control flag is still 0.
        if (FlagData.GetFlag("control") == 0)
        {
            gameObject.AddComponent<ControlTipPopControl>();
        }
    }

    public void GameIntroDlg()
    {
        // An empty intro key sends DLG_SKIP so the machine moves on at once; a key found in the
        // dialogue table opens the scene dialogue instead.
        var dlgKey = GameData.currentStageConst.scenarioInfo.introDlg;
        if (!string.IsNullOrEmpty(dlgKey))
        {
            if (ConstData<DlgConst>.dict.ContainsKey(dlgKey))
            {
                var sceneDlg = MenuProvider.Instance.InstanceMenu("MenuSceneDlg", "UIAnchor").GetComponent<UISceneDlg>();
                sceneDlg.Init(ConstData<DlgConst>.dict[dlgKey]);
            }
        }
        else
        {
            GameControl.Instance.currentFsm.SendEvent("DLG_SKIP");
        }
    }

    public void GameIntro()
    {
        GameData.currentBattleState = GameData.BattleState.intro;
        
        CosmicRuler.Instance.AllTeamArrangement();
        CosmicRuler.Instance.CreateTeamMainShip();

        GameObject.FindWithTag("Camera").GetComponent<CamInOutAnimation>().InterPlay(1f);

    }

    public void TeamCreate()
    {
        CosmicRuler.Instance.TeamCreate(true);
    }
    public void EnemyCreate()
    {
        CosmicRuler.Instance.EnemyCreate(true);
    }

    public void GameReady()
    {
        GameData.currentBattleState = GameData.BattleState.ready;
        
    }

    public void BattleStart()
    {

        GameData.currentBattleState = GameData.BattleState.play;
        GameData.isGameStart = true;
        // Kept so BattleEnd can add the elapsed battle time to totalPlayTime.
        GameData.startTime = Time.time;

        CosmicRuler.Instance.ActiveLine(true);

        CosmicRuler.Instance.MakeBattleField();

        GameObject.FindWithTag("Camera").GetComponent<CamInOutAnimation>().OuterPlay(1f);
    }

    public void GameGoalStart()
    {
        DCUtility.SoundPopAtOrigin("complete", false);

        CosmicRuler.Instance.GoalStart();

    }

    public void GameOutroDlg()
    {
        var dlgKey = GameData.currentStageConst.scenarioInfo.outroDlg;
        if (!string.IsNullOrEmpty(dlgKey))
        {
            if (ConstData<DlgConst>.dict.ContainsKey(dlgKey))
            {
                var sceneDlg = MenuProvider.Instance.InstanceMenu("MenuSceneDlg", "UIAnchor").GetComponent<UISceneDlg>();
                sceneDlg.Init(ConstData<DlgConst>.dict[dlgKey]);
            }
        }
        else
        {
            GameControl.Instance.currentFsm.SendEvent("DLG_SKIP");
        }
    }

    public void BattleEnd(bool win)
    {
        BattleReport.isPlayerWin = win;
        DCUtility.SoundPopAtOrigin("complete", false);
        
        GameData.currentBattleState = GameData.BattleState.end;
        // lastRank takes currentStageShip as it stands when the battle ends.
        GameData.lastRank = GameData.currentStageShip.Val;
        GameData.isFleetDrag = false;
        GameData.isGameStart = false;

        GameData.playerFleet.GetComponent<BattleShipController>().OffMoveTarget();
        GameData.playerFleet.GetComponent<BattleShipController>().StopMoveShip();

        CosmicRuler.Instance.StopBattleField();

        var userData = DataClass.Instance.userData;

        // Each destroyed ship is worth 5 points, multiplied by ModeEffect only on a win: 4 ships
        // in mode 1 give 4 × 5 × 2 = 40, while a loss gives 20. correctionPVPWinCount moves up one
        // per win and down one per loss.
        if (win)
        {
            //not use rank
            GameData.currentPVPModeScore = GameData.currentDestroyShip.Val * 5 * ModeEffect();
            GameData.correctionPVPWinCount++;
        }
        else
        {
            GameData.currentPVPModeScore = GameData.currentDestroyShip.Val * 5;
            GameData.correctionPVPWinCount--;
        }

        userData.pvpTeamBattleScore.Val += GameData.currentPVPModeScore;

        // progress is only raised to 2, never lowered from a higher value.
        if (FlagData.GetFlag("progress") < 2)
        {
            FlagData.SetFlag("progress", 2);
        }

        // Statistics
        userData.totalPlayTime += Time.time - GameData.startTime;

        if (!win && DataClass.Instance.userData.GetFlag("firstPVPLose") <= 0)
        {
            DataClass.Instance.userData.SetFlag("firstPVPLose", 1);
        }

        if (win)
        {
            GameServiceManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER", null);
        }

        // The accumulated team score is reported, not this battle's score.
        GameServiceManager.Instance.ReportScore(userData.pvpTeamBattleScore.Val, "LEADERBOARD_ID_PLACEHOLDER", null);
    }

    int ModeEffect()
    {
        // Mode 0 gives 1, mode 1 gives 2, and so on.
        return (1 + DataClass.Instance.userData.selectedTeamBattleMode);
    }

    public void BattleClearMission()
    {
        DataClass.Instance.userData.AddMissionCount("targetmid-003", 1);
    }

	public void BattleWinMission()
	{
		DataClass.Instance.userData.AddMissionCount("targetmid-005", 1);
	}



	public void HasCrewLevelUp()
	{
		// Sends YES and returns on the first positive earned level in any crew report of any
		// battle report; NO is sent only when none is found, including for an empty list.
		var reports = BattleReport.list;
		for (int i = 0; i < reports.Count; i++)
		{
			for (int j = 0; j < reports[i]._crewReport.Count; j++)
			{
				for (int z = 0; z < reports[i]._crewReport[j]._earnedLevel.Count; z++)
				{
					if (reports[i]._crewReport[j]._earnedLevel[z] > 0)
					{
						GetComponent<PlayMakerFSM>().SendEvent("YES");
						return;
					}
				}
			}
		}

		GetComponent<PlayMakerFSM>().SendEvent("NO");
	}

}
