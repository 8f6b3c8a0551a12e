/*
 * Drives one campaign stage through its states. GameInit resets the shared static GameData and
 * loads the map scene. The intro and outro dialogue methods either open a scene dialogue or send
 * DLG_SKIP. GameIntro places the main ship and branches to survival or team creation, and
 * BattleStart moves the battle into play and records startTime. GameGoalStart and RetrayGame show
 * the goal at index goalClearLevel, GameOverAgain offers a paid fleet recovery, and BattleEnd
 * folds the battle report into the saved user data. Results go back to the state machine as named
 * events.
 */
using UnityEngine;

public class FsmCampaign : MonoBehaviour {

	public void GameInit()
	{
		GameData.currentMapConst.sceneInfo.LoadScene();
		
		// Ship counters start full: with 4 player-side and 6 enemy-side fleets the stage starts at
		// 10 ships, 4 allied and 6 enemy.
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
		
		// AI stays stopped and the game is marked not started until BattleStart. isRecoverFleet is
		// cleared so GameOverAgain can offer recovery again in this stage.
		GameData.isStopAI = true;
		GameData.isFleetDrag = false;
		GameData.isGameStart = false;
		GameData.isRecoverFleet = false;

		GameData.radarLevel = 0;
		
		GameData.isPVPMode = 0;

		GameData.bonusAtk = 0;
		GameData.bonusDef = 0;
		GameData.bonusEvade = 0;
		GameData.bonusAtkSpeed = 0;
		// The evade penalty grows by 30 per galaxy index: the galaxy at index 2 gives -60, and
		// index 0 gives none.
		GameData.galaxyPenaltyEvade = DataClass.Instance.userData.lastPlayedGalaxy * -30;
		
		GameData.ClearTeamFleet();

		// The base rate is scaled by one plus the mine boost plus dropBoost read as a percentage.
		// A mine boost of 0.1 and a dropBoost of 20 multiply the base by 1.3. dropBoost is summed
		// in FsmMain.ShipBonusDataUpdate.
		GameData.currentDropRate = GameData.GetPVPProportionalValue(2.0f, 1.0f, 8.0f, 0.1f) * (1.0f + (DataClass.Instance.GetMineBoost() + GameData.dropBoost * 0.01f));

		if(FlagData.GetFlag("progress") < 2)
			FlagData.SetFlag("progress", 2);
	}
	
	public void GameIntroDlg()
	{
		string scenarioID = GameData.currentStageConst.scenarioInfo.introDlg;
		// An empty ID moves on at once with DLG_SKIP. An ID that is not in the dialogue table
		// opens nothing and sends no event from here.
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
		
		GameObject respawnObj = GameObject.FindWithTag("Respawn");
		// Respawn positions are set only when the scene holds an object tagged Respawn. Otherwise
		// GameData.respawn is cleared so no earlier stage's points remain.
		if(respawnObj != null)
		{
			CosmicRuler.Instance.SetRespawnPositioning();
			GameData.respawn = respawnObj.GetComponent<RespawnPoints>();
		}
		else
			GameData.respawn = null;
		
		CosmicRuler.Instance.AllArrangement();
		CosmicRuler.Instance.CreateMainShip();
		GameObject.FindWithTag("Camera").GetComponent<CamInOutAnimation>().InterPlay(1.0f);
		
		// Only survival and team stages send an event from here; any other stage type sends none.
		switch(GameData.currentStageConst.stageType)
		{
		case StageConst.StageType.survival:
			GameControl.Instance.currentFsm.SendEvent("SURVIVAL");
			break;
		case StageConst.StageType.team:
			GameControl.Instance.currentFsm.SendEvent("TEAM");
			break;
		}
	}
	
	public void SurvivalCreate()
	{
		// The flag passed is true unless the stage's first goal is of the protect type; TeamCreate
		// and EnemyCreate use the same test.
		CosmicRuler.Instance.SurvivalCreate(GameData.currentStageConst.goal[0].goalType != StageConst.GoalType.protect);
	}
	
	public void TeamCreate()
	{
		CosmicRuler.Instance.TeamCreate(GameData.currentStageConst.goal[0].goalType != StageConst.GoalType.protect);
	}

	public void EnemyCreate()
	{
		CosmicRuler.Instance.EnemyCreate(GameData.currentStageConst.goal[0].goalType != StageConst.GoalType.protect);
	}

	public void GameReady()
	{
		GameData.currentBattleState = GameData.BattleState.ready;
	}
	
	public void BattleStart()
	{
		GameData.currentBattleState = GameData.BattleState.play;
		GameData.isGameStart = true;
		
		GameData.startTime = Time.time;
		
		// Extra ships are placed when the first goal is protect or when its goal type has the
		// underlying value 0.
		if(GameData.currentStageConst.goal[0].goalType == StageConst.GoalType.protect || (int)GameData.currentStageConst.goal[0].goalType == 0)
		{
			CosmicRuler.Instance.OtherShipPlace();
		}
		
		CosmicRuler.Instance.ActiveLine(true);
		CosmicRuler.Instance.MakeBattleField();
		GameObject.FindWithTag("Camera").GetComponent<CamInOutAnimation>().OuterPlay(1.0f);

		if(FlagData.GetFlag("progress") < 2)
			FlagData.SetFlag("progress", 2);
		
		if(DataClass.Instance.userData.GetFlag("firstBattle") <= 0)
			DataClass.Instance.userData.SetFlag("firstBattle", 1);

		if(FlagData.GetFlag("control") == 0)
			gameObject.AddComponent<ControlTipPopControl>();
	}
	
	public void GameGoalStart()
	{
		DCUtility.SoundPopAtOrigin("complete", false);
		
		// goalClearLevel indexes the stage's goal array. With 3 goals, levels 0 to 2 show that
		// goal, and level 3 clears the last goal instead of reading past the end.
		if(GameData.currentStageConst.goal.Length > GameData.goalClearLevel)
			UICampaignTopInfo.Instance.AppendGoal(GameData.currentStageConst.goal[GameData.goalClearLevel].goalType);
		else
			UICampaignTopInfo.Instance.ClearLastGoal();
		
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
	
	public void GameOverAgain()
	{
		// Recovery is offered only when the fleet is empty and no recovery has been used since
		// GameInit; otherwise the state machine gets NO at once.
		if(GameData.isRecoverFleet || GameData.playerFleet.GetComponent<SpaceFleetDataManager>().GetCount() > 0)
		{
			GameControl.Instance.currentFsm.SendEvent("NO");
			return;
		}
		
		Transform dialogInst = MenuProvider.Instance.InstanceMenu("MenuDialogueGameOverAgain", "UIAnchor");
		MenuDialogueGameOverAgain dialog = dialogInst.GetComponent<MenuDialogueGameOverAgain>();
		// The dialogue answers with 0 to decline, 1 to pay and 2 to watch a video. The 50 passed
		// to Init matches the gem cost charged below.
		dialog.Init(Localization.Get("recoverFleet"), 50, (int num) => {
			Debug.Log("GameOverAgain:" + num);
			switch(num)
			{
			case 0:
				GameControl.Instance.currentFsm.SendEvent("NO");
				break;
			case 1:
				// If the gem charge fails, only a toast is shown and the dialogue stays open so
				// another choice can be made.
				if(DataClass.Instance.userData.ConsumeCost(new DCCost(DCCostType.Gem, 50)))
				{
					Debug.Log("yes");
					GameControl.Instance.currentFsm.SendEvent("YES");
					GameData.isRecoverFleet = true;
					MenuProvider.Instance.DestroyMenu(dialogInst);
				}
				else
				{
					Debug.Log("No");
					ToasterMessage.Instance.SetSimpleMessage(Localization.Get("notEnoughGem2"), string.Empty);
				}
				break;
			case 2:
				// The video callback first clears the full-screen ad flag. It then counts the ad
				// view and sends YES on success, or sends NO on failure.
				ADSController.ShowVideo((bool success) => {
					GameData.isFullScreenAdsDisplayed = false;
					if (success) {
						DataClass.Instance.userData.IncAdRewardsViewCount();
						GameControl.Instance.currentFsm.SendEvent("YES");
						GameData.isRecoverFleet = true;
					}
					else {
						GameControl.Instance.currentFsm.SendEvent("NO");
					}
				});
				break;
			}
		});
	}
	
	public void RetrayGame()
	{
		// Restarts play after a recovery. The time limit is reset only for timed stages, then the
		// fleet is resurrected and the camera anchor is put back at the origin before the
		// battlefield resumes.
		if(GameData.currentStageConst.timeLimits > 0)
			CosmicRuler.Instance.ResetTimeLimits();
		GameData.playerFleet.GetComponent<FleetFormation>().Resurrection();
		
		InGameCamControl.Instance.camAnchor.localPosition = Vector3.zero;
		InGameCamControl.Instance.camAnchor.localEulerAngles = Vector3.zero;
		GameObject.FindWithTag("Camera").GetComponent<CamInOutAnimation>().OuterPlay(1.0f);
		CosmicRuler.Instance.ResumeBattleField();
		
		if(GameData.currentStageConst.goal.Length > GameData.goalClearLevel)
			UICampaignTopInfo.Instance.AppendGoal(GameData.currentStageConst.goal[GameData.goalClearLevel].goalType);
		else
			UICampaignTopInfo.Instance.ClearLastGoal();
		
		GameData.currentBattleState = GameData.BattleState.play;
		GameData.isGameStart = true;
	}
	
	public void BattleEnd(bool win)
	{
		DCUtility.SoundPopAtOrigin("complete", false);
		
		GameData.currentBattleState = GameData.BattleState.end;
		// The rank is the number of stage ships still counted when the battle ends.
		GameData.lastRank = GameData.currentStageShip.Val;
		GameData.isFleetDrag = false;
		GameData.isGameStart = false;
		
		GameData.playerFleet.GetComponent<BattleShipController>().OffMoveTarget();
		GameData.playerFleet.GetComponent<BattleShipController>().StopMoveShip();
		
		CosmicRuler.Instance.StopBattleField();
		
		BattleReport.CrewEarnedExpToUserData();
		BattleReport.PlayerEarnedExpTpUserData();

		UserData userData = DataClass.Instance.userData;

		// Each report's hull damage is subtracted from the persistent ship record keyed by that
		// report's ship uid.
		for(int i = 0, cnt = BattleReport.list.Count; i < cnt; i++)
		{
			BattleReport report = BattleReport.list[i];
			StarShipData.dict[report._shipUId].currentHullHp -= report._hullDamage;
		}

		// The played stage is found through the last played galaxy and stage indices, and its high
		// score only ever rises.
		GalaxyConst galaxyConst = ConstData<GalaxyConst>.list[userData.lastPlayedGalaxy];
		StageData playedStage = userData.GetStageData(galaxyConst.stageID[userData.lastPlayedStage]);
		int score = BattleReport.GetTotalScore();
		if(playedStage.highScore < score)
		{
			playedStage.highScore = score;
		}
		
		userData.totalPlayTime += Time.time - GameData.startTime;

		BattleReport.isPlayerWin = win;
		if(win)
		{
			userData.StageClear();
			
			// Mine discovery is tried only on a win and only while that mine type is undiscovered;
			// a new find adds one mine.
			if(!userData.CheckMineralMineDiscoved())
			{
				BattleReport.hasMineralMineDiscoved = userData.DiscovedMineralMine();
				if(BattleReport.hasMineralMineDiscoved)
					userData.mineralMineData.mineNum.Val++;
			}
			
			if(!userData.CheckGasMineDiscovered())
			{
				BattleReport.hasGasMineDiscoved = userData.DiscovedGasMine();
				if(BattleReport.hasGasMineDiscoved)
					userData.gasMineData.mineNum.Val++;
			}
		}

		if(win)
		{
			GameServiceManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE1", null);
			
			int starAchievementNum = 0;
			string[] achStarList = new string[] {
				"YOUR_ACHIEVEMENT_ID_STAR1",
				"YOUR_ACHIEVEMENT_ID_STAR2",
				"YOUR_ACHIEVEMENT_ID_STAR3",
				"YOUR_ACHIEVEMENT_ID_STAR4",
				"YOUR_ACHIEVEMENT_ID_STAR5",
				"YOUR_ACHIEVEMENT_ID_STAR6",
				"YOUR_ACHIEVEMENT_ID_STAR7",
				"YOUR_ACHIEVEMENT_ID_STAR8"
				,"YOUR_ACHIEVEMENT_ID_STAR9"
				,"YOUR_ACHIEVEMENT_ID_STAR10"
			};
		
			// Only the tenth stage of each galaxy grants stars. Clearing stage03-10 sets 3, so the
			// loop below unlocks the first 3 entries of the list; other stages unlock none.
			switch(GameData.currentStageConst.id)
			{
				case "stage01-10"	: starAchievementNum = 1;	break;
				case "stage02-10"	: starAchievementNum = 2;	break;
				case "stage03-10"	: starAchievementNum = 3;	break;
				case "stage04-10"	: starAchievementNum = 4;	break;
				case "stage05-10"	: starAchievementNum = 5;	break;
				case "stage06-10"	: starAchievementNum = 6;	break;
				case "stage07-10"	: starAchievementNum = 7;	break;
				case "stage08-10"	: starAchievementNum = 8;	break;
				case "stage09-10"	: starAchievementNum = 9;	break;
				case "stage10-10"	: starAchievementNum = 10;	break;
			}

			for(int i = 0; i < starAchievementNum; ++i)
			{
				GameServiceManager.Instance.UnlockAchievement(achStarList[i], null);
			}
		}
		
		// The campaign score is reported whether the battle was won or lost.
		GameServiceManager.Instance.ReportScore(userData.GetCampaignScore(), "YOUR_LEADERBOARD_ID_TOTALPOWER", null);
	}
	
	public void BattleClearMission()
	{
		DataClass.Instance.userData.AddMissionCount("targetmid-001", 1);
	}

	/// <summary>
	/// Checks every report, crew and earned-level entry. It sends YES on the first level above
	/// zero, or NO if none is found, to this object's own state machine rather than GameControl's
	/// current one.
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
