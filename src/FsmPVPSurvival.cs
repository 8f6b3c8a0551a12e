/*
 * Runs one PVP survival match through states like the campaign's. It picks its own galaxy, stage
 * and map from the player's selected mode and field, sets isPVPMode to 1 and drops the galaxy
 * evade penalty. The survival fleet is spawned in GameReady, and BattleEnd turns the final rank
 * and mode into PVP score, a win counter change and a leaderboard report.
 */
using UnityEngine;

public class FsmPVPSurvival : MonoBehaviour {
	private string[] maps = new string[3] {"map-pvp-suv-01", "map-pvp-suv-02", "map-pvp-suv-03"};
	public void GameInit()
	{
		GameData.currentGalaxyConst = ConstData<GalaxyConst>.dict["pvp-survival"];
		// selectedSuvivalMode indexes the stage list of the pvp-survival galaxy.
		// selectedSuvivalField indexes the three maps, so it must be 0 to 2.
		GameData.currentStageConst = ConstData<StageConst>.dict[GameData.currentGalaxyConst.stageID[DataClass.Instance.userData.selectedSuvivalMode]];
		GameData.currentMapConst = ConstData<MapConst>.dict[maps[DataClass.Instance.userData.selectedSuvivalField]];
		GameData.currentMapConst.sceneInfo.LoadScene();
		
		GameData.currentStageMaxShip = GameData.currentStageConst.playerSideFleetNum + GameData.currentStageConst.enemySideFleetNum;
		GameData.currentStageShip.Val = GameData.currentStageMaxShip;
		GameData.currentAllianceShip.Val = GameData.currentStageConst.playerSideFleetNum;
		GameData.currentEnemyShip.Val = GameData.currentStageConst.enemySideFleetNum;
		
		GameData.warpData = new GameData.WarpData(0.1f);
		
		GameData.isPlayerInWarpAnim = false;
		CosmicRuler.Instance.ActiveLine(false);
		
		GameData.currentDestroyShip.Val = 0;
		GameData.verticalAxis.Val = 0;
		GameData.horizontalAxis.Val = 0;
		
		GameData.isBoost = false;
		
		GameData.goalClearLevel = 0;
		
		GameData.isStopAI = true;
		GameData.isFleetDrag = false;
		GameData.isGameStart = false;
		
		GameData.radarLevel = 0;
		
		GameData.isPVPMode = 1;
		
		GameData.ClearTeamFleet();
		
		GameData.bonusAtk = 0;
		GameData.bonusDef = 0;
		GameData.bonusEvade = 0;
		GameData.bonusAtkSpeed = 0;
		
		GameData.galaxyPenaltyEvade = 0;
		
		GameData.currentDropRate = GameData.GetPVPProportionalValue(2.0f, 1.0f, 8.0f, 0.1f) * (1.0f + (DataClass.Instance.GetMineBoost() + GameData.dropBoost * 0.01f));

		// Unlike the campaign, the control tip is checked at init rather than at battle start.
		if(FlagData.GetFlag("control") == 0)
			gameObject.AddComponent<ControlTipPopControl>();
	}
	
	public void GameIntroDlg()
	{
		string scenarioID = GameData.currentStageConst.scenarioInfo.introDlg;
		if(!string.IsNullOrEmpty(scenarioID))
		{
			if (ConstData<DlgConst>.dict.ContainsKey(scenarioID))
			{
				UISceneDlg scenarioDlg = MenuProvider.Instance.InstanceMenu("MenuSceneDlg", "UIAnchor").GetComponent<UISceneDlg>();
				scenarioDlg.Init(ConstData<DlgConst>.dict[scenarioID]);
			}
		}
		else
			GameControl.Instance.currentFsm.SendEvent("DLG_SKIP");
	}
	
	public void GameIntro()
	{
		GameData.currentBattleState = GameData.BattleState.intro;
		
		CosmicRuler.Instance.AllArrangement();
		CosmicRuler.Instance.CreateSurvivalMainShip();
		GameObject.FindWithTag("Camera").GetComponent<CamInOutAnimation>().InterPlay(1.0f);
		
	}
	
	public void GameReady()
	{
		GameData.currentBattleState = GameData.BattleState.ready;
		// Survival fleets are created here at ready, always with true; GameIntro has no stage-type
		// branch.
		CosmicRuler.Instance.SurvivalCreate(true);

	}

	public void BattleStart()
	{
		GameData.currentBattleState = GameData.BattleState.play;
		GameData.isGameStart = true;
		
		GameData.startTime = Time.time;

		CosmicRuler.Instance.ActiveLine(true);
		CosmicRuler.Instance.MakeBattleField();
		GameObject.FindWithTag("Camera").GetComponent<CamInOutAnimation>().OuterPlay(1.0f);
	}
	
	public void GameGoalStart()
	{
		DCUtility.SoundPopAtOrigin("complete", false);
		CosmicRuler.Instance.GoalStart();
	}
	
	public void GameOutroDlg()
	{
		string scenarioID = GameData.currentStageConst.scenarioInfo.outroDlg;
		if(!string.IsNullOrEmpty(scenarioID))
		{
			if (ConstData<DlgConst>.dict.ContainsKey(scenarioID))
			{
				UISceneDlg scenarioDlg = MenuProvider.Instance.InstanceMenu("MenuSceneDlg", "UIAnchor").GetComponent<UISceneDlg>();
				scenarioDlg.Init(ConstData<DlgConst>.dict[scenarioID]);
			}
		}
		else
			GameControl.Instance.currentFsm.SendEvent("DLG_SKIP");
	}
	
	public void BattleEnd(bool win)
	{
		BattleReport.isPlayerWin = win;
		
		DCUtility.SoundPopAtOrigin("complete", false);
		
		GameData.currentBattleState = GameData.BattleState.end;
		GameData.lastRank = GameData.currentStageShip.Val;
		GameData.isFleetDrag = false;
		GameData.isGameStart = false;
		
		GameData.playerFleet.GetComponent<BattleShipController>().OffMoveTarget();
		GameData.playerFleet.GetComponent<BattleShipController>().StopMoveShip();
		
		CosmicRuler.Instance.StopBattleField();
		
		UserData userData = DataClass.Instance.userData;
		
		// Rank 1 earns 1000, rank 2 earns 500, rank 3 earns 300 and any lower rank earns 0, before
		// the mode multiplier. For example, rank 2 in mode 3 scores 500 times 6, which is 3000.
		int earnedScore = 0;
		if(GameData.lastRank == 1)
			earnedScore = 1000;
		else if(GameData.lastRank == 2)
			earnedScore = 500;
		else if(GameData.lastRank == 3)
			earnedScore = 300;
		
		// currentPVPModeScore keeps this match's score, which is also added to the saved total.
		GameData.currentPVPModeScore = earnedScore * ModeEffect();
		userData.pvpSurvivalScore.Val += GameData.currentPVPModeScore;
		
		if(win)
		{
			// The win counter moves by one per battle in either direction, with no bound here.
			GameData.correctionPVPWinCount ++;
		}
		else
		{
			GameData.correctionPVPWinCount --;
		}

		if(FlagData.GetFlag("progress") < 2)
			FlagData.SetFlag("progress", 2);
		
		userData.totalPlayTime += Time.time - GameData.startTime;

		// The first-loss flag is set once and stays at 1 afterwards.
		if(!win && DataClass.Instance.userData.GetFlag("firstPVPLose") <= 0)
			DataClass.Instance.userData.SetFlag("firstPVPLose", 1);

		if(win)
		{
			GameServiceManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_PVP1", null);
		}
		
		// The accumulated PVP score is reported after every match, won or lost.
		GameServiceManager.Instance.ReportScore(userData.pvpSurvivalScore.Val, "YOUR_LEADERBOARD_ID_PVP", null);
	}
	
	/// <summary>
	/// Modes 0 and 1 give factors of 1 and 2. From mode 2 up, the factor is twice the mode, so mode
	/// 2 gives 4 and mode 3 gives 6.
	/// </summary>
	private int ModeEffect()
	{
		if(DataClass.Instance.userData.selectedSuvivalMode >= 2)
		{
			return DataClass.Instance.userData.selectedSuvivalMode * 2;
		}
		return 1 + DataClass.Instance.userData.selectedSuvivalMode;
	}

	public void BattleClearMission()
	{
		DataClass.Instance.userData.AddMissionCount("targetmid-002", 1);


	}
	
	public void BattleWinMission()
	{
		DataClass.Instance.userData.AddMissionCount("targetmid-004", 1);

	}
	/// <summary>
	/// Same check as the campaign version: it sends YES to this object's state machine on the first
	/// positive earned level, or NO when none is found.
	/// </summary>
	public void HasCrewLevelUp()
	{
		for(int j=0, cnt=BattleReport.list.Count; j < cnt; j++)
		{
			for(int i=0, cntc=BattleReport.list[j]._crewReport.Count; i<cntc; i++)
			{
				for(int m=0, cntm=BattleReport.list[j]._crewReport[i]._earnedLevel.Count; m<cntm; m++)
				{
					if(BattleReport.list[j]._crewReport[i]._earnedLevel[m] > 0)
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
