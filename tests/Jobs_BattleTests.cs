/*
 * Drives the battle jobs end to end through GameHost's typed lines. Each test boots a fresh game
 * and gets a fleet either by the typed build lines (BuildFleet) or by writing ships straight into
 * userData (ArrangeFleet). It then replays the FSM steps the game takes into a battle and polls
 * for the end event with WaitForTheOutcome. Random.InitState is set before the battle, so each
 * asserted outcome (win, loss, rank) is the one that seed produces. After the end, the tests tap
 * the end-of-battle steps and check rewards, scores and flags; the campaign tests then reboot on
 * the same data folder to check what the save kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The battles (J6-J10): the stage picker, the campaign and PvP battle flows on the
    /// battle scene the host builds for a map, and fleet control in battle.</summary>
    public class Jobs_BattleTests
    {
        /// <summary>J6, the fleet check, the FSM's steps up to the goal, and the fleet steered to the map's
        /// centre, where the enemies' patrols cross.</summary>
        static readonly string[] CampaignStart =
        {
            "open MenuPlanetSelect", "tap UIPlanetSelect.ButtonAct_Select 0", "tap DataClass.IsCurrentFleetAbleToBattle",
            "tap FsmMain.ShipBonusDataUpdate", "tap FsmMain.SetCampaignEnemyAvgStat", "tap FsmMain.SetCampaignBossAvgStat",
            "tap GameControl.PushFsmEntity FsmCampaign", "tap FsmCampaign.GameInit", "tap FsmCampaign.GameIntroDlg",
            "tap FsmCampaign.GameIntro", "tap FsmCampaign.SurvivalCreate", "tap FsmCampaign.GameReady",
            "tap FsmCampaign.BattleStart", "tap FsmCampaign.GameGoalStart", "tap BattleShipController.SetTarget 0,0,0",
        };

        /// <summary>
        /// Repeats the lines n times. On pass i, "#N" becomes "#i" (1-based) and "PAGE" becomes
        /// i-1. For example, Times(2, "tap A#N", "MoveToPage PAGE") gives "tap A#1", "MoveToPage
        /// 0", "tap A#2", "MoveToPage 1". A literal "#1" is left as it is.
        /// </summary>
        static IEnumerable<string> Times(int n, params string[] lines) =>
            Enumerable.Range(1, n).SelectMany(i => lines.Select(l => l.Replace("#N", "#" + i).Replace("PAGE", (i - 1).ToString())));

        /// <summary>The README's lines for a fleet: J11 for each ship, J19 and J18 for a laser on each (armed), J17.</summary>
        static string[] BuildFleet(int ships, bool armed)
        {
            // Done once before any build: unlocks ship building and picks the first cost option.
            var lines = new List<string> { "open MenuShipBuild", "tap UIShipBuildAdv.ButtonAct_Unlock", "tap MenuDialogueCost.ButtonActSelect 0" };
            // One pass per ship: start a build, take option 0 and blueprint 0, wait 61 seconds,
            // collect the finished hull and confirm.
            lines.AddRange(Times(ships, "tap UIShipBuildAdv.ButtonAct_Build", "tap UIShipBuildDialogue.ButtonActSelect 0",
                "tap UIBluePrintSelect.ButtonActSelect 0", "wait 61", "tap UIShipBuildAdv.ButtonAct_BuildComplete", "tap MenuShipConfirm.ButtonActSelect 0"));
            if (armed)
            {
                // The laser part is selected, unlocked, then selected again so the build button
                // acts on it.
                lines.AddRange(new[] { "wait 1", "open MenuPartBuild", "tap UIPartBuild.SelectParts p-laser-01", "tap UIPartBuild.ButtonAct_UnlockItem",
                    "tap UIPartBuild.SelectParts p-laser-01" });
                // One laser per ship, each build followed by a 31-second wait.
                lines.AddRange(Times(ships, "tap UIPartBuild.ButtonAct_BuildPart", "wait 31"));
                // The hangar is switched to its hangar state first and then to parts assignment,
                // where the drag lines below work.
                lines.AddRange(new[] { "wait 1", "open MenuShipHangarAdv", "tap MenuShipHangarAdv.SwitchState hangar", "tap MenuShipHangarAdv.SwitchState partsAssign" });
                // For ship i the hangar turns to page i-1. The "#1" in the slot names is literal,
                // so every pass drags from part slot #1 onto ship slot #1 of the current page.
                lines.AddRange(Times(ships, "tap DragToObjectRotSnap.MoveToPage PAGE", "wait 1",
                    "tap UIPartsSlot#1.OnBeginDrag", "tap UIShipPartsSlot#1.OnDrop", "tap UIPartsSlot#1.OnEndDrag"));
                // The hangar is closed once, after every ship has its laser.
                lines.Add("tap MenuShipHangarAdv.Close");
            }
            // The formation screen's list is initialised before any ship slot is selected from it.
            lines.AddRange(new[] { "wait 1", "open MenuFormation", "tap UIShipAssignList.Init" });
            // Pass N selects list slot N and assigns it, so ships 1..n join the fleet in order.
            lines.AddRange(Times(ships, "tap ShipListSlotUI#N.ButtonAct_Select", "tap UIShipAssignList.ButtonAct_AssignShip"));
            // The formation menu is closed, and the one-second wait lets the close finish before
            // the next lines run.
            lines.AddRange(new[] { "tap MenuAnim.Close", "wait 1" });
            return lines.ToArray();
        }

        /// <summary>Arrange: ships of the given types in the current fleet (building them is J7's test),
        /// each with a laser in its first weapon slot.</summary>
        static void ArrangeFleet(params string[] shipIds)
        {
            // Writes ships straight into the save data, skipping the screens.
            var user = DataClass.Instance.userData;
            foreach (var id in shipIds)
            {
                // Each ship is built from its const entry; the same id may appear several times,
                // giving separate ships.
                var ship = new StarShipData(ConstData<StarShipConst>.dict[id], 0);
                ship.weaponList[0] = "p-laser-01";
                user.shipList.Add(ship);
                // Registered in the static dictionary as well, because lookups by shipUId go
                // through it (the J7 hull check reads it).
                StarShipData.dict[ship.shipUId] = ship;
                // A ship the formation refuses fails the test here rather than later in battle.
                Assert.True(user.AutoAssignToFormation(ship.shipUId, user.currentFleetNum.Val));
            }
        }

        /// <summary>A PvP score as the PvP screen's slots write it.</summary>
        static string Score(int score) => string.Format("{0:N0} <size=26>PTS</size>", score);

        /// <summary>
        /// Holds every fleet in the battle, in spaceShipList, and counts them by team.
        /// </summary>
        static SpaceShipMaker Maker => CosmicRuler.Instance.ssMaker;

        /// <summary>`wait 1` until the start prints the battle's end event (GAMECLEAR or GAMEOVER); returns it.</summary>
        static string WaitForTheOutcome()
        {
            // At most 300 one-second waits. If no GAMECLEAR or GAMEOVER is printed in that time,
            // null is returned and the caller's Assert.Equal fails on it. Each call also asserts
            // that no error was printed.
            for (int t = 0; t < 300; t++)
            {
                var end = Regex.Match(GameHost.Lines("wait 1"), "event: (GAMECLEAR|GAMEOVER)");
                if (end.Success) return end.Groups[1].Value;
            }
            return null;
        }

        [Fact]
        public void J6_PickACampaignStage_SetsTheStageAndMapAndALockedStageIsRefused()
        {
            // Boot leaves the game on the main scene after the title start, so the stage picker
            // can be opened at once.
            GameHost.Boot();
            var user = DataClass.Instance.userData;
            user.lastPlayedStage = -1; // no stage played and none cleared: the focus goes to the first
            // Opening the picker puts the focus on the first stage and writes 0 into
            // lastPlayedStage, as the next two assertions check.
            string screen = GameHost.Lines("open MenuPlanetSelect", "wait 0.5", "screen");
            Assert.Contains(Localization.Get("name-stage01-01"), screen);
            Assert.Equal(0, user.lastPlayedStage);

            // The newest planet on the wheel is the third stage, locked for a new player.
            GameHost.Lines("tap UIPlanetEntity.ButtonAct_Select", "wait 0.2");
            // The locked stage's planet tap leaves no stage chosen and sends no SELECT to the FSM.
            Assert.Null(GameData.currentStageConst);
            Assert.DoesNotContain("SELECT", PlayMakerFSM.SentEvents);
            // Index 1 on the picker is refused the same way.
            GameHost.Lines("tap UIPlanetSelect.ButtonAct_Select 1");
            Assert.Null(GameData.currentStageConst);

            // Index 0 is accepted. It sets the stage and its map, raises the directToPlanetSelect
            // flag and sends SELECT.
            GameHost.Lines("tap UIPlanetSelect.ButtonAct_Select 0");
            Assert.Equal(0, user.lastPlayedStage);
            Assert.Equal(1, user.GetFlag("directToPlanetSelect"));
            Assert.Equal("stage01-01", GameData.currentStageConst.id);
            Assert.Equal("map-p-01", GameData.currentMapConst.id);
            Assert.Contains("SELECT", PlayMakerFSM.SentEvents);
        }

        [Fact]
        public void J7_ThreeArmedShipsWinStage1_1AsTheGameSends_AndTheWinLinesClearItPayAndSaveTheHullDamage()
        {
            string data = GameHost.Boot();
            var user = DataClass.Instance.userData;
            // Three ships are built and armed through the screens.
            GameHost.Lines(BuildFleet(3, true));
            Assert.All(user.shipList, s => Assert.Equal("p-laser-01", s.weaponList[0]));
            // The gem and experience values from before the battle, to measure the reward against.
            int gems = user.gem.Val, expBefore = user.playerLevel.Exp;
            // Fixes the random sequence, so this battle ends the same way each run.
            Random.InitState(1);

            // The "-> 1" is IsCurrentFleetAbleToBattle's result printed by the host: the fleet may
            // fight.
            Assert.Contains("-> 1", GameHost.Lines(CampaignStart));
            Assert.Equal(3, GameData.playerFleet.GetComponent<SpaceFleetDataManager>().GetCount());
            Assert.Equal("GAMECLEAR", WaitForTheOutcome());
            // After the clear, no ship is counted under the team none.
            Assert.Equal(0, Maker.GetShipCountAtTeam(DCTeamType.none));

            // The steps the FSM takes after a win: BattleEnd with true, then the mission clear.
            GameHost.Lines("tap FsmCampaign.BattleEnd true", "tap FsmCampaign.BattleClearMission");
            Assert.Contains("-> True", GameHost.Lines("tap DataClass.CheckStageClearReward"));
            GameHost.Lines("tap DataClass.GetStageReward", "wait 0.2");
            // Closing the gift dialogue and saving sends NEXT within the two-second wait.
            Assert.Contains("event: NEXT", GameHost.Lines("tap MenuDialogueGift.ButtonAct_Close", "tap FsmMain.SaveUserData", "wait 2"));
            // The clear pays 20 gems.
            Assert.Equal(gems + 20, user.gem.Val);
            // A higher Exp or a level above 1 both pass.
            Assert.True(user.playerLevel.Exp > expBefore || user.playerLevel.Level > 1);
            // Each ship hit loses 10 hull, one destroyed 50; the save keeps them.
            Assert.All(BattleReport.list, r => Assert.Equal(r._isDefeated ? 50 : r._takeDamage > 0 ? 90 : 100, StarShipData.dict[r._shipUId].currentHullHp));
            // At least one hull below 100 makes the reload check below meaningful.
            var hulls = user.shipList.Select(s => s.currentHullHp).ToArray();
            Assert.Contains(hulls, h => h < 100);

            // Booting again on the same folder loads the saved game, with the title start
            // replayed.
            GameHost.Boot(data);
            user = DataClass.Instance.userData;
            Assert.Equal(hulls, user.shipList.Select(s => s.currentHullHp));
            // The clear unlocked the next stage and marked this one complete, and both survived
            // the save.
            Assert.True(user.GetStageData("stage01-02").isPlayable);
            Assert.True(user.GetStageData("stage01-01").isComplete);
        }

        [Fact]
        public void J7_AnUnarmedShipLosesTheFleet_TheRecoveryPays50GemsOnceAndTheLossIsSaved()
        {
            string data = GameHost.Boot();
            var user = DataClass.Instance.userData;
            Assert.Contains("-> 0", GameHost.Lines("tap DataClass.IsCurrentFleetAbleToBattle"));   // no ship in the fleet
            // One unarmed ship, so it cannot win.
            GameHost.Lines(BuildFleet(1, false));
            Random.InitState(1);

            Assert.Contains("-> 1", GameHost.Lines(CampaignStart));
            Assert.Equal("GAMEOVER", WaitForTheOutcome());
            // After the loss, the recovery dialogue offers to recover the fleet for 50 gems.
            string dialog = GameHost.Lines("tap FsmCampaign.GameOverAgain", "wait 0.5", "screen");
            Assert.Contains(Localization.Get("recoverFleet"), dialog);
            Assert.Contains("50", dialog);
            // Option 1 accepts; the FSM gets YES.
            Assert.Contains("event: YES", GameHost.Lines("tap MenuDialogueGameOverAgain.ButtonActSelect 1", "wait 0.5"));
            // The balance after the 50 gems are paid.
            Assert.Equal(250, user.gem.Val);
            Assert.Contains("0/2", GameHost.Lines("tap FsmCampaign.RetrayGame", "screen"));   // the retried goal keeps its count
            GameHost.Lines("wait 1");
            // The retried battle starts again with the fleet's one ship.
            Assert.Equal(1, GameData.playerFleet.GetComponent<SpaceFleetDataManager>().GetCount());

            // The recovery is offered once a battle: the next loss goes straight on (NO).
            Assert.Equal("GAMEOVER", WaitForTheOutcome());
            // The second loss in the same battle skips the offer and sends NO.
            Assert.Contains("event: NO", GameHost.Lines("tap FsmCampaign.GameOverAgain"));
            // BattleEnd with false records the loss, and the save writes it.
            GameHost.Lines("tap FsmCampaign.BattleEnd false", "tap FsmMain.SaveUserData", "wait 2");

            GameHost.Boot(data);
            user = DataClass.Instance.userData;
            // The lost ship's hull is saved at 50.
            Assert.Equal(50, user.shipList[0].currentHullHp);
            Assert.True(user.totalPlayTime > 0);
            // The gems paid for the recovery are not given back.
            Assert.Equal(250, user.gem.Val);
            // A loss neither completes the stage nor opens the next.
            Assert.False(user.GetStageData("stage01-01").isComplete);
            Assert.False(user.GetStageData("stage01-02").isPlayable);
        }

        [Fact]
        public void J8_PvPSurvival_AgainstTheServersOpponents_RanksAndScoresTheBattle()
        {
            GameHost.Boot();
            // Fixed before the opponents are made, so their rolls and the battle repeat each run.
            Random.InitState(1);
            // Three ships of one type, placed without the build screens.
            ArrangeFleet("s-laser-03", "s-laser-03", "s-laser-03");
            var user = DataClass.Instance.userData;
            // A new player starts on survival mode 0 and field 0.
            Assert.Equal(0, user.selectedSuvivalMode);
            Assert.Equal(0, user.selectedSuvivalField);
            // The PvP screen shows its tip on the first visit and both scores.
            string screen = GameHost.Lines("open MenuVsModeSelect", "screen");
            Assert.Contains(Localization.Get("tip-pvp"), screen);
            Assert.Contains(Score(0), screen);

            // The FSM's steps into a survival PvP battle, from the fleet check to the goal start,
            // ending with the fleet steered to the centre.
            GameHost.Lines("tap DataClass.IsCurrentFleetAbleToBattle", "tap FsmMain.ShipBonusDataUpdate", "tap FsmMain.SetPVPEnemyAvgStat", "tap FsmMain.FakeUserData",
                "tap GameControl.PushFsmEntity FsmPVPSurvival", "tap FsmPVPSurvival.GameInit", "tap FsmPVPSurvival.GameIntroDlg",
                "tap FsmPVPSurvival.GameIntro", "tap FsmPVPSurvival.GameReady", "tap FsmPVPSurvival.BattleStart", "tap FsmPVPSurvival.GameGoalStart",
                "tap BattleShipController.SetTarget 0,0,0");
            // Survival PvP is mode 1 (team battle, J9, is mode 2).
            Assert.Equal(1, GameData.isPVPMode);
            Assert.Equal("pvp-suv-01", GameData.currentStageConst.id);
            // Three opponent fleets besides the player's.
            Assert.Equal(3, Maker.spaceShipList.Count(f => f != GameData.playerFleet));
            // Each opponent fleet's AIManager has its ship info filled in.
            Assert.All(Maker.spaceShipList.Where(f => f != GameData.playerFleet), f => Assert.NotNull(f.GetComponent<AIManager>().shipInfo));

            // Even stats on both sides (the opponents take the fleet's averages): this seed loses the fleet third.
            Assert.Equal("GAMEOVER", WaitForTheOutcome());
            int rank = GameData.currentStageShip.Val;   // the fleets still there, the player's included
            // The player's fleet is lost with three fleets still there, so the rank is 3.
            Assert.Equal(3, rank);
            // BattleEnd with false turns the rank into lastRank and the survival score.
            GameHost.Lines("tap FsmPVPSurvival.BattleEnd false");
            Assert.Equal(rank, GameData.lastRank);
            Assert.Equal(300, user.pvpSurvivalScore.Val);   // rank 2 scores 500, 3 300
            // A first PvP loss sets the flag to 1.
            Assert.Equal(1, user.GetFlag("firstPVPLose"));
            // The saved score shows on the PvP screen when it is opened again.
            Assert.Contains(Score(300), GameHost.Lines("tap FsmMain.SaveUserData", "open MenuVsModeSelect", "screen"));
        }

        [Fact]
        public void J9_PvPTeamBattle_ScoresKillsAndTheFirstLossPaysItsRewardOnce()
        {
            GameHost.Boot();
            // This seed gives a loss with at least one kill, as the asserts below need.
            Random.InitState(7);
            ArrangeFleet("s-laser-03", "s-laser-03", "s-laser-03");
            var user = DataClass.Instance.userData;
            // The gem count before the battle, to measure the first-loss reward against.
            int gems = user.gem.Val;
            Assert.Contains(Score(0), GameHost.Lines("open MenuVsModeSelect", "screen"));

            // Stops after EnemyCreate, before GameReady, so the starting rows can be checked.
            GameHost.Lines("tap DataClass.IsCurrentFleetAbleToBattle", "tap FsmMain.ShipBonusDataUpdate", "tap FsmMain.SetPVPEnemyAvgStat", "tap FsmMain.FakeUserData",
                "tap GameControl.PushFsmEntity FsmPVPTeam", "tap FsmPVPTeam.GameInit", "tap FsmPVPTeam.GameIntroDlg", "tap FsmPVPTeam.GameIntro",
                "tap FsmPVPTeam.TeamCreate", "tap FsmPVPTeam.EnemyCreate");
            // Allies start in the player's row, every enemy fleet in the other side's row.
            float row = GameData.playerFleet.position.z;
            // The checks rely on the list order: index 0 is the player, 1 and 2 the allies, and 3
            // onwards the enemies. Positions are compared to one decimal place.
            Assert.All(Maker.spaceShipList.Skip(1).Take(2), f => Assert.Equal(row, f.position.z, 1));
            Assert.All(Maker.spaceShipList.Skip(3), f => Assert.NotEqual(row, f.position.z, 1));
            // The remaining FSM steps start the battle and steer the fleet to the centre.
            GameHost.Lines("tap FsmPVPTeam.GameReady", "tap FsmPVPTeam.BattleStart", "tap FsmPVPTeam.GameGoalStart", "tap BattleShipController.SetTarget 0,0,0");
            // Team battle is mode 2.
            Assert.Equal(2, GameData.isPVPMode);
            Assert.Equal("pvp-team-01", GameData.currentStageConst.id);
            Assert.Equal(2, Maker.GetShipCountAtTeam(DCTeamType.alliance));
            Assert.Equal(3, Maker.GetShipCountAtTeam(DCTeamType.enemy));

            // Two allies beside the player against three opponents of even stats: this seed loses the fleet.
            Assert.Equal("GAMEOVER", WaitForTheOutcome());
            // Ships destroyed before the loss.
            int kills = GameData.currentDestroyShip.Val;
            Assert.True(kills > 0);
            GameHost.Lines("tap FsmPVPTeam.BattleEnd false");
            // Five points per kill; for example, 3 kills score 15.
            Assert.Equal(kills * 5, user.pvpTeamBattleScore.Val);
            Assert.Contains(Score(kills * 5), GameHost.Lines("tap FsmMain.SaveUserData", "open MenuVsModeSelect", "screen"));

            // The first loss pays AppData's reward once (flag 1 -> 2), then asks for a review.
            Assert.Equal(1, user.GetFlag("firstPVPLose"));
            // Pays the reward and moves the flag from 1 to 2.
            GameHost.Lines("tap DataClass.CheckFirstPVPLose", "wait 0.5");
            Assert.Equal(gems + AppData.Instance.firstPVPLoseReward.rewardNum, user.gem.Val);
            Assert.Equal(2, user.GetFlag("firstPVPLose"));
            // Cleared so that only the second call's events are checked next.
            PlayMakerFSM.SentEvents.Clear();
            // With the flag at 2, the call pays nothing more but still sends NEXT.
            GameHost.Lines("tap DataClass.CheckFirstPVPLose");
            Assert.Equal(gems + AppData.Instance.firstPVPLoseReward.rewardNum, user.gem.Val);
            Assert.Contains("NEXT", PlayMakerFSM.SentEvents);
        }

        [Fact]
        public void J9_DestroyedAlliesLeaveTheRadarsListOneEntryAtATime()
        {
            GameHost.Boot();
            // A bare player object replaces any fleet, so only the objects made here take part.
            GameData.playerFleet = new GameObject("player").transform;
            var allies = Enumerable.Range(0, 3).Select(i => new GameObject("ally" + i).transform).ToArray();
            // Three allies in the team fleet list.
            foreach (var ally in allies) GameData.AddTeamFleet(ally);
            // An object with a TrackingPointForMap, 5000 units out on x.
            new GameObject("enemy").AddComponent<TrackingPointForMap>().transform.position = new Vector3(5000, 0, 0);
            // Two of the three allies are destroyed before any frame runs.
            Object.Destroy(allies[0].gameObject);
            Object.Destroy(allies[2].gameObject);
            // A short wait lets the destroys take effect and the frame code run with them.
            GameHost.Lines("wait 0.1");
            // No exception was raised while the destroyed allies were handled.
            Assert.Empty(StandIn.Engine.Exceptions);
            // Only the living ally is left in the list.
            Assert.Equal(1, GameData.GetCountFromTeamFleetList());
        }
    }
}
