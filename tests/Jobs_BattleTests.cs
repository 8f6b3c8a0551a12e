using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The battles (J6-J10): the stage picker, the campaign and PvP battle flows on the
    /// battle scene the host builds for a map, and fleet control in battle.</summary>
    public class Jobs_BattleTests
    {
        static readonly string[] CampaignStart =
        {
            "open MenuPlanetSelect", "tap UIPlanetSelect.ButtonAct_Select 0",
            "tap FsmMain.ShipBonusDataUpdate", "tap FsmMain.SetCampaignEnemyAvgStat", "tap FsmMain.SetCampaignBossAvgStat",
            "tap GameControl.PushFsmEntity FsmCampaign", "tap FsmCampaign.GameInit", "tap FsmCampaign.GameIntroDlg",
            "tap FsmCampaign.GameIntro", "tap FsmCampaign.SurvivalCreate", "tap FsmCampaign.GameReady",
            "tap FsmCampaign.BattleStart", "tap FsmCampaign.GameGoalStart",
        };

        /// <summary>Arrange: ships of the given types in the current fleet (building them is another job's);
        /// armed ones carry a laser in their first weapon slot.</summary>
        static void ArrangeFleet(bool armed, params string[] shipIds)
        {
            var user = DataClass.Instance.userData;
            foreach (var id in shipIds)
            {
                var ship = new StarShipData(ConstData<StarShipConst>.dict[id], 0);
                if (armed) ship.weaponList[0] = "p-laser-01";
                user.shipList.Add(ship);
                StarShipData.dict[ship.shipUId] = ship;
                Assert.True(user.AutoAssignToFormation(ship.shipUId, user.currentFleetNum.Val));
            }
        }

        static SpaceShipMaker Maker => CosmicRuler.Instance.ssMaker;

        static Transform NearestHostileFleet()
        {
            var side = GameData.playerFleet.GetComponent<SpaceFleetDataManager>().teamType;
            return Maker.spaceShipList.Where(f => f != null && f != GameData.playerFleet
                    && (side == DCTeamType.none || f.GetComponent<SpaceFleetDataManager>().teamType != side))
                .OrderBy(f => (f.position - GameData.playerFleet.position).sqrMagnitude).FirstOrDefault();
        }

        /// <summary>The player steers at the nearest other fleet each second, as a tap on the battle grid
        /// does (Targetter -> BattleShipController.SetTarget; the host has no touch line), until the
        /// game asks for one of the end events or the time is up.</summary>
        static string FightUntil(float seconds, params string[] endEvents)
        {
            for (float t = 0; t < seconds; t += 1f)
            {
                var hit = endEvents.FirstOrDefault(PlayMakerFSM.SentEvents.Contains);
                if (hit != null) return hit;
                var other = NearestHostileFleet();
                if (other != null && GameData.playerFleet != null)
                    GameData.playerFleet.GetComponent<BattleShipController>().SetTarget(other.position);
                GameHost.Lines("wait 1");
            }
            return endEvents.FirstOrDefault(PlayMakerFSM.SentEvents.Contains);
        }

        [Fact]
        public void J6_PickACampaignStage_SetsTheStageAndMapAndALockedStageIsRefused()
        {
            GameHost.Boot();
            var user = DataClass.Instance.userData;
            user.lastPlayedStage = 0;
            string screen = GameHost.Lines("open MenuPlanetSelect", "wait 0.5", "screen");
            Assert.Contains(Localization.Get("name-st-01-01"), screen);

            // The newest planet on the wheel is the third stage, locked for a new player.
            GameHost.Lines("tap UIPlanetEntity.ButtonAct_Select", "wait 0.2");
            Assert.Null(GameData.currentStageConst);
            Assert.DoesNotContain("SELECT", PlayMakerFSM.SentEvents);
            GameHost.Lines("tap UIPlanetSelect.ButtonAct_Select 1");
            Assert.Null(GameData.currentStageConst);

            GameHost.Lines("tap UIPlanetSelect.ButtonAct_Select 0");
            Assert.Equal(0, user.lastPlayedStage);
            Assert.Equal(1, user.GetFlag("directToPlanetSelect"));
            Assert.Equal("st-01-01", GameData.currentStageConst.id);
            Assert.Equal("map-p-01", GameData.currentMapConst.id);
            Assert.Contains("SELECT", PlayMakerFSM.SentEvents);
        }

        [Fact]
        public void J7_FightACampaignStageToAWin_ClearsTheStageAndAppliesTheBattle()
        {
            GameHost.Boot();
            Random.InitState(8);
            ArrangeFleet(true, "s-laser-03", "s-laser-03", "s-laser-03");
            var user = DataClass.Instance.userData;
            int levelBefore = user.playerLevel.Level, expBefore = user.playerLevel.Exp;

            GameHost.Lines(CampaignStart);
            Assert.Equal("map-p-01", StandIn.Engine.CurrentScene);
            Assert.Equal(GameData.BattleState.play, GameData.currentBattleState);
            Assert.Equal(3, GameData.playerFleet.GetComponent<SpaceFleetDataManager>().GetCount());
            Assert.Equal(2, Maker.spaceShipList.Count(f => f != GameData.playerFleet));
            Assert.Contains(Localization.Get("obj-defeatAll"), GameHost.Lines("screen"));

            Assert.Equal("GAMECLEAR", FightUntil(120, "GAMECLEAR", "GAMEOVER"));
            Assert.Equal(0, Maker.GetShipCountAtTeam(DCTeamType.none));
            GameHost.Lines("tap FsmCampaign.BattleEnd true", "tap FsmCampaign.BattleClearMission");

            Assert.True(user.GetStageData("st-01-01").isComplete);
            Assert.True(user.GetStageData("st-01-02").isPlayable);
            Assert.True(user.GetStageData("st-01-01").highScore > 0);
            Assert.True(BattleReport.isPlayerWin);
            Assert.True(user.playerLevel.Level > levelBefore || user.playerLevel.Exp > expBefore);
            // Hull damage taken in the battle stays on the ships (none took more than they had).
            Assert.All(user.shipList, s => Assert.True(s.currentHullHp <= 100));
        }

        [Fact]
        public void J7_LoseTheFleet_OffersGameOverAgainForGemsAndTheStageStaysUncleared()
        {
            GameHost.Boot();
            Random.InitState(3);
            ArrangeFleet(false, "s-laser-01");
            var user = DataClass.Instance.userData;
            user.gem.Val = 120;

            GameHost.Lines(CampaignStart);
            Assert.Equal("GAMEOVER", FightUntil(180, "GAMECLEAR", "GAMEOVER"));
            Assert.Equal(0, GameData.playerFleet.GetComponent<SpaceFleetDataManager>().GetCount());

            GameHost.Lines("tap FsmCampaign.GameOverAgain", "wait 0.5");
            Assert.Contains(Localization.Get("recoverFleet"), GameHost.Lines("screen"));
            GameHost.Lines("tap MenuDialogueGameOverAgain.ButtonActSelect 1", "wait 0.5");
            Assert.Equal(70, user.gem.Val);
            Assert.Contains("YES", PlayMakerFSM.SentEvents);
            GameHost.Lines("tap FsmCampaign.RetrayGame", "wait 1");
            Assert.Equal(1, GameData.playerFleet.GetComponent<SpaceFleetDataManager>().GetCount());

            // The recovery is offered once a battle: the next defeat goes straight on (NO).
            PlayMakerFSM.SentEvents.Clear();
            GameHost.Lines("tap FsmCampaign.GameOverAgain");
            Assert.Equal(new[] { "NO" }, PlayMakerFSM.SentEvents.ToArray());

            GameHost.Lines("tap FsmCampaign.BattleEnd false");
            Assert.False(BattleReport.isPlayerWin);
            Assert.False(user.GetStageData("st-01-01").isComplete);
            Assert.False(user.GetStageData("st-01-02").isPlayable);
        }

        [Fact]
        public void J8_PvPSurvival_AgainstTheServersOpponents_RanksAndScoresTheBattle()
        {
            GameHost.Boot();
            Random.InitState(11);
            ArrangeFleet(true, "s-laser-03", "s-laser-03", "s-laser-03");
            var user = DataClass.Instance.userData;
            Assert.Equal(0, user.selectedSuvivalMode);
            Assert.Equal(0, user.selectedSuvivalField);

            GameHost.Lines("tap FsmMain.ShipBonusDataUpdate", "tap FsmMain.SetPVPEnemyAvgStat", "tap FsmMain.FakeUserData",
                "tap GameControl.PushFsmEntity FsmPVPSurvival", "tap FsmPVPSurvival.GameInit", "tap FsmPVPSurvival.GameIntroDlg",
                "tap FsmPVPSurvival.GameIntro", "tap FsmPVPSurvival.GameReady", "tap FsmPVPSurvival.BattleStart", "tap FsmPVPSurvival.GameGoalStart");
            Assert.Equal(1, GameData.isPVPMode);
            Assert.Equal("pvp-suv-01", GameData.currentStageConst.id);
            Assert.Equal(3, Maker.spaceShipList.Count(f => f != GameData.playerFleet));
            Assert.All(Maker.spaceShipList.Where(f => f != GameData.playerFleet), f => Assert.NotNull(f.GetComponent<AIManager>().shipInfo));

            // Even stats on both sides (the opponents take the fleet's averages): this seed loses.
            Assert.Equal("GAMEOVER", FightUntil(180, "GAMECLEAR", "GAMEOVER"));
            int rank = GameData.currentStageShip.Val;   // the fleets still there, the player's included
            Assert.InRange(rank, 2, 4);
            GameHost.Lines("tap FsmPVPSurvival.BattleEnd false");
            Assert.Equal(rank, GameData.lastRank);
            Assert.Equal(rank == 2 ? 500 : rank == 3 ? 300 : 0, user.pvpSurvivalScore.Val);
            Assert.Equal(1, user.GetFlag("firstPVPLose"));
        }

        [Fact]
        public void J9_PvPTeamBattle_ScoresKillsAndTheFirstLossPaysItsRewardOnce()
        {
            GameHost.Boot();
            Random.InitState(5);
            ArrangeFleet(true, "s-laser-03", "s-laser-03", "s-laser-03");
            var user = DataClass.Instance.userData;
            int gems = user.gem.Val;

            GameHost.Lines("tap FsmMain.ShipBonusDataUpdate", "tap FsmMain.SetPVPEnemyAvgStat", "tap FsmMain.FakeUserData",
                "tap GameControl.PushFsmEntity FsmPVPTeam", "tap FsmPVPTeam.GameInit", "tap FsmPVPTeam.GameIntroDlg", "tap FsmPVPTeam.GameIntro",
                "tap FsmPVPTeam.TeamCreate", "tap FsmPVPTeam.EnemyCreate", "tap FsmPVPTeam.GameReady", "tap FsmPVPTeam.BattleStart",
                "tap FsmPVPTeam.GameGoalStart");
            Assert.Equal(2, GameData.isPVPMode);
            Assert.Equal("pvp-team-01", GameData.currentStageConst.id);
            Assert.Equal(2, Maker.GetShipCountAtTeam(DCTeamType.alliance));
            Assert.Equal(3, Maker.GetShipCountAtTeam(DCTeamType.enemy));

            // Two allies beside the player against three opponents of even stats: this seed loses.
            Assert.Equal("GAMEOVER", FightUntil(180, "GAMECLEAR", "GAMEOVER"));
            int kills = GameData.currentDestroyShip.Val;
            Assert.True(kills > 0);
            GameHost.Lines("tap FsmPVPTeam.BattleEnd false");
            Assert.Equal(kills * 5, user.pvpTeamBattleScore.Val);

            // The first loss pays AppData's reward once (flag 1 -> 2), then asks for a review.
            Assert.Equal(1, user.GetFlag("firstPVPLose"));
            GameHost.Lines("tap DataClass.CheckFirstPVPLose", "wait 0.5");
            Assert.Equal(gems + AppData.Instance.firstPVPLoseReward.rewardNum, user.gem.Val);
            Assert.Equal(2, user.GetFlag("firstPVPLose"));
            PlayMakerFSM.SentEvents.Clear();
            GameHost.Lines("tap DataClass.CheckFirstPVPLose");
            Assert.Equal(gems + AppData.Instance.firstPVPLoseReward.rewardNum, user.gem.Val);
            Assert.Contains("NEXT", PlayMakerFSM.SentEvents);
        }
    }
}
