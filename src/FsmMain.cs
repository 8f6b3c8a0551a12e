/*
 * Holds state machine actions shared across modes: loading and saving user data, routing tips to
 * management tabs, and computing fleet and enemy stats in the static GameData. ShipBonusDataUpdate
 * fills the player averages and the dropBoost that SetPVPEnemyAvgStat and the battle GameInit drop
 * rates read, so it has to run before them. SaveDataInFirebase creates or updates the server copy
 * of the user data.
 */
using UnityEngine;
using System;

public class FsmMain : MonoBehaviour {

	public static bool flowDirect = true;

	public void DataInit()
	{
		DataClass.Instance.DataInit();
	}

	public void SaveUserData()
	{
		DataClass.Instance.SaveUserData();
	}

	/// <summary>
	/// Three tip IDs open their tip directly; crew-2 also switches to tab 3 and sends MANAGE. Any
	/// other ID has its flag set to 0, picks a management tab by name and sends MANAGE, and an
	/// unknown name keeps the previous tab.
	/// </summary>
	public static void StartTip(string tipID)
	{
		if(tipID == "playerInfo")
		{
			MenuProvider.Instance.OpenTip("tip-playerInfo");
		}
		else if(tipID == "campaign")
		{
			MenuProvider.Instance.OpenTip("tip-campaign");
		}
		else if(tipID == "crew-2")
		{
			UISub.currentTabNum = 3;
			GameControl.Instance.currentFsm.SendEvent("MANAGE");
			MenuProvider.Instance.OpenTip("tip-crew-2");
		}
		else
		{
			FlagData.SetFlag(tipID, 0);
	
			switch(tipID)
			{
			case "tech":
				UISub.currentTabNum = 0;
				break;
			case "formation":
				UISub.currentTabNum = 1;
				break;
			case "hangarBuild":
				UISub.currentTabNum = 2;
				break;
			case "crew":
				UISub.currentTabNum = 3;
				break;
			case "res":
				UISub.currentTabNum = 4;
				break;
			}
			GameControl.Instance.currentFsm.SendEvent("MANAGE");
		}
	}

	public void ShipBonusDataUpdate()
	{
		GameData.AvgAtk = 0;
		GameData.AvgDef = 0;
		GameData.AvgEvade = 0;
		GameData.AvgHP = 0;
		GameData.dropBoost = 0.0f;

		int cnt = 0;
		
		UserData userData = DataClass.Instance.userData;
		int fleetNum = userData.currentFleetNum.Val;

		float fleetAtkBoost = 1.0f + DataClass.Instance.GetAtkBoost();
		float fleetDefBoost = 1.0f + DataClass.Instance.GetDefBoost();

		for(int i=0;i<userData.shipList.Count;i++)
		{
			// Only ships placed in the current fleet's formation are counted. A ship with total
			// attack 100 and an attack boost of 0.2 gets a finalAtk of 120.
			if(userData.shipList[i].formationPos[fleetNum] != IntVector2.noPoint)
			{
				
				userData.shipList[i].finalAtk = (int)(userData.shipList[i].GetTotalAtk() * fleetAtkBoost);
				userData.shipList[i].finalDef = (int)(userData.shipList[i].GetTotalDef() * fleetDefBoost);
				userData.shipList[i].finalEvade = (int)(userData.shipList[i].GetTotalEvade());
				userData.shipList[i].finalAtkSpeed = (int)(userData.shipList[i].GetTotalAtkSpeed());
				userData.shipList[i].finalEmpDef = (int)(userData.shipList[i].GetTotalEmpDef());
				userData.shipList[i].finalIonDef = (int)(userData.shipList[i].GetTotalIonDef());

				
				GameData.dropBoost += userData.shipList[i].GetTotalDrop();
				
				GameData.AvgAtk += userData.shipList[i].finalAtk;
				GameData.AvgDef += userData.shipList[i].finalDef;
				GameData.AvgEvade += userData.shipList[i].finalEvade;
				GameData.AvgHP += userData.shipList[i].currentHp;
				cnt ++;
				Debug.Log(userData.shipList[i].finalAtk + "," + userData.shipList[i].finalDef + "," + userData.shipList[i].finalEvade + "," + userData.shipList[i].finalAtkSpeed + "," + userData.shipList[i].finalEmpDef + "," + userData.shipList[i].finalIonDef);
			}
		}
		Debug.Log("cnt:" + cnt);
		// With no placed ships, the averages stay at 0 instead of being divided by zero.
		if(cnt > 0)
		{
			GameData.AvgAtk /= cnt;
			GameData.AvgDef /= cnt;
			GameData.AvgEvade /= cnt;
			GameData.AvgHP /= cnt;
		}
		
		Debug.Log(GameData.AvgAtk + "," + GameData.AvgDef + "," + GameData.AvgEvade + "," + GameData.AvgHP);
		
	}
	
	public bool IsGalaxyComplete()
	{
		UserData userData = DataClass.Instance.userData;
		GalaxyConst galaxyConst = GameData.currentGalaxyConst;

		// True only after a win on the galaxy's last stage: with a stageLength of 10, the last
		// played stage must be index 9.
		return BattleReport.isPlayerWin && galaxyConst != null && (galaxyConst.stageLength-1) == userData.lastPlayedStage;
	}
	
	public void SetPVPEnemyAvgStat()
	{
		// Attack and defence are crossed: enemy attack mirrors player defence, and enemy defence
		// mirrors player attack. SP is a random 30% to 60% of the average HP.
		GameData.enemyAtk = GameData.AvgDef;
		GameData.enemyDef = GameData.AvgAtk;
		GameData.enemyEvade = GameData.AvgEvade;
		GameData.enemyHP = GameData.AvgHP;

		GameData.enemySP = (int)(GameData.AvgHP * UnityEngine.Random.Range(0.3f, 0.6f));
		
		Debug.Log(GameData.enemyAtk + ", " + GameData.enemyDef + ", " + GameData.enemyEvade + ", " + GameData.enemyHP + ", " + GameData.enemySP);

		// An enemyAtk of 90 gives fortress attack 30 and fortress HP 9000; fortress attack never
		// drops below 1.
		GameData.fortressAtk = Mathf.Max(GameData.enemyAtk / 3, 1);
		GameData.fortressHP = GameData.enemyAtk * 100;
		
		Debug.Log(GameData.fortressAtk + ", " + GameData.fortressHP);
	}
	
	public void SetCampaignEnemyAvgStat()
	{
		GameData.enemyAtk = GameData.GetProportionalValue(0, 14, 2.0f, 1.5f);
		GameData.enemyDef = GameData.GetProportionalValue(0, 7);
		GameData.enemyEvade = Mathf.Clamp(GameData.GetProportionalValue(0, 3, 1.0f, 1.0f), 0, 25);
		GameData.enemyHP = GameData.GetProportionalValue(0, 42, 20.0f, 2.0f);
		GameData.enemySP = GameData.GetProportionalValue(0, 14, 5.0f, 1.0f);

		Debug.Log(GameData.enemyAtk + ", " + GameData.enemyDef + ", " + GameData.enemyEvade + ", " + GameData.enemyHP + ", " + GameData.enemySP);
		
		GameData.fortressAtk = Mathf.Max(GameData.enemyAtk / 3, 1);
		// Campaign fortresses use twice the PVP HP multiplier, 200 against 100.
		GameData.fortressHP = GameData.enemyAtk * 200;
		
		Debug.Log(GameData.fortressAtk + ", " + GameData.fortressHP);
	}

	public void SetCampaignBossAvgStat()
	{
		UserData ud = DataClass.Instance.userData;
		StarShipConst bc = ConstData<StarShipConst>.dict["s-boss-01"];
		// gd is the galaxy number counted from 1. At galaxy index 2 it is 3, which gives boss
		// attack of bc.atk times 7.5 and evade of bc.evade plus 6, clamped to 0 to 30.
		float gd = 1+ud.lastPlayedGalaxy;
		GameData.enemyBossAtk = (int)(bc.atk*gd*2.5f);
		GameData.enemyBossDef = (int)(bc.def*gd);
		GameData.enemyBossEvade = Mathf.Clamp((int)(bc.evade+gd*2),0,30);
		GameData.enemyBossHP = (int)(bc.fullHp*gd);
		GameData.enemyBossSP = (int)(bc.fullSp*gd);
	}

	public void FakeUserData()
	{
		FirebaseDBManager.Instance.FakeData(30, DataClass.Instance.userData.playerLevel.Level);
	}

	public void SaveDataInFirebase()
	{
		// 유저 데이터가 없으면 새로 생성합니다.
		if(DataClass.Instance.userData.serverID == 0)
		{
			// The server ID is stored only in the callback and only on success. After a failed
			// create, serverID stays 0 and the next call tries to create again.
			FirebaseDBManager.Instance.CreateUserData(GameServiceManager.Instance.playerInfo.id, (int num, bool success) => {
				if(success)
				{
					DataClass.Instance.userData.serverID = num;
				}
			});
		}
		else
		{
			// Saving uses the server ID returned by an earlier create.
			FirebaseDBManager.Instance.SaveUserData(DataClass.Instance.userData.serverID, GameServiceManager.Instance.playerInfo.id, null);
		}

	}
}
