using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Fleet control in battle (J10): the minimap's move and warp, an active skill, the boost
    /// gauge, hacking a fortress and its loot, on stage 1-1 as the planet wheel offers it (its map holds a
    /// fortress); then the rules the battles rest on: goal types, damage and evasion, defeat.</summary>
    public class Jobs_FleetControlTests
    {
        static UserData User => DataClass.Instance.userData;

        /// <summary>Arrange: one ship of the type in the current fleet, with the given parts.</summary>
        static StarShipData ArrangeShip(string shipId, string weapon = null, string addon = null, string thruster = null)
        {
            var ship = new StarShipData(ConstData<StarShipConst>.dict[shipId], 0);
            if (weapon != null) ship.weaponList[0] = weapon;
            if (addon != null) ship.addonList[0] = addon;
            if (thruster != null) ship.thrusterList[0] = thruster;
            User.shipList.Add(ship);
            StarShipData.dict[ship.shipUId] = ship;
            Assert.True(User.AutoAssignToFormation(ship.shipUId, User.currentFleetNum.Val));
            return ship;
        }

        /// <summary>Stage 1-1 picked on the wheel (J6), or a stage of the test's own set as the picker sets
        /// one; then the campaign FSM's steps up to the goal (team stages create both sides).</summary>
        static void StartStage(StageConst own = null)
        {
            if (own == null) GameHost.Lines("open MenuPlanetSelect", "tap UIPlanetSelect.ButtonAct_Select 0");
            else
            {
                GameData.currentStageConst = own;
                GameData.currentMapConst = ConstData<MapConst>.dict[own.mapID];
            }
            bool team = GameData.currentStageConst.stageType == StageConst.StageType.team;
            GameHost.Lines("tap FsmMain.ShipBonusDataUpdate", "tap FsmMain.SetCampaignEnemyAvgStat", "tap FsmMain.SetCampaignBossAvgStat",
                "tap GameControl.PushFsmEntity FsmCampaign", "tap FsmCampaign.GameInit", "tap FsmCampaign.GameIntroDlg", "tap FsmCampaign.GameIntro");
            if (team) GameHost.Lines("tap FsmCampaign.TeamCreate", "tap FsmCampaign.EnemyCreate");
            else GameHost.Lines("tap FsmCampaign.SurvivalCreate");
            GameHost.Lines("tap FsmCampaign.GameReady", "tap FsmCampaign.BattleStart", "tap FsmCampaign.GameGoalStart");
            Assert.Equal(GameData.BattleState.play, GameData.currentBattleState);
        }

        /// <summary>A stage of the test's own on stage 1-1's map: one enemy laser ship, the goal and time limit given.</summary>
        static StageConst OwnStage(StageConst.GoalType goal, float timeLimits, StageConst.StageType type = StageConst.StageType.survival)
        {
            var wheel = ConstData<StageConst>.dict["stage01-01"];
            return new StageConst
            {
                id = "st-test", stageName = "st-test", stageType = type, mapID = wheel.mapID, planetSpr = wheel.planetSpr,
                playerSideFleetNum = 1, enemySideFleetNum = 1, enemyShipIDs = new[] { "s-laser-01" }, spaceFleetInfo = wheel.spaceFleetInfo,
                goal = new[] { new StageConst.StageGoal { goalType = goal, fieldTime = 300f, targetName = goal == StageConst.GoalType.protect ? "PlayerShip" : "" } },
                winCondition = wheel.winCondition, timeLimits = timeLimits, scenarioInfo = wheel.scenarioInfo,
            };
        }

        static bool MenuShown(string name) =>
            MenuProvider.menuDict.TryGetValue(name, out var m) && m != null && m.gameObject.activeInHierarchy;

        static SpaceFleetDataManager PlayerFleet => GameData.playerFleet.GetComponent<SpaceFleetDataManager>();

        /// <summary>Runs the frame loop a second at a time until the game asks for one of the events.</summary>
        static string WaitFor(float seconds, params string[] events)
        {
            for (float t = 0; t < seconds && !events.Any(PlayMakerFSM.SentEvents.Contains); t += 1f)
                GameHost.Lines("wait 1");
            return events.FirstOrDefault(PlayMakerFSM.SentEvents.Contains);
        }

        static string Steer(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "tap BattleShipController.SetTarget {0},{1},{2}", p.x, p.y, p.z);

        [Fact]
        public void J10_MoveFromTheMinimap_TheFleetFliesToTheMapPoint()
        {
            GameHost.Boot();
            Random.InitState(10);
            ArrangeShip("s-laser-03");
            StartStage();
            Vector3 centre = CosmicRuler.Instance.bfArea.myTf.position;
            float before = (GameData.playerFleet.position - centre).magnitude;
            Assert.True(before > 1000);

            GameHost.Lines("open MenuFleetControl", "tap UIFleetControl.ButtonAct_Warp");
            Assert.True(MenuShown("MenuMinimap"));
            Assert.Contains(Localization.Get("name-stage01-01").ToUpper(), GameHost.Lines("screen"));
            // No point on the map yet: the move button does nothing.
            GameHost.Lines("tap UIMinimap.ButtonAct_Move");
            Assert.True(MenuShown("MenuMinimap"));

            // The pointer rests at the screen's corner, which the UI camera maps to the map's centre.
            GameHost.Lines("tap UIMinimap.ButtonAct_MapPoint", "tap UIMinimap.ButtonAct_Move");
            Assert.False(MenuShown("MenuMinimap"));
            Assert.Equal(centre, MovePointUpdate.movePointTrans.position);

            for (int t = 0; t < 60 && (GameData.playerFleet.position - centre).magnitude > 100; t++)
                GameHost.Lines("wait 1");
            Assert.True((GameData.playerFleet.position - centre).magnitude < 100);
        }

        [Fact]
        public void J10_WarpFromTheMinimap_NeedsAFullGaugeAndAPointThenSpendsTheGauge()
        {
            GameHost.Boot();
            Random.InitState(10);
            ArrangeShip("s-laser-03");
            StartStage();
            Vector3 centre = CosmicRuler.Instance.bfArea.myTf.position;
            // The goal's CONTINUE took the campaign FSM into its battle state, whose PMWarpRechargeActive
            // turned the recharge on.
            Assert.Equal("battle", GameControl.Instance.currentFsm.ActiveStateName);
            Assert.True(GameData.warpData.isEnable);

            GameHost.Lines("open MenuFleetControl", "tap UIFleetControl.ButtonAct_Warp", "tap UIMinimap.ButtonAct_Warp");
            Assert.Contains(Localization.Get("warpX"), GameHost.Lines("screen"));
            Assert.True(GameData.warpData.currentGauge < 1f);

            GameHost.Lines("wait 101");
            GameHost.Lines("tap UIMinimap.ButtonAct_Warp");
            Assert.Contains(Localization.Get("warpX3"), GameHost.Lines("screen"));
            Assert.Equal(100f, GameData.warpData.currentGauge);

            Vector3 from = GameData.playerFleet.position;
            GameHost.Lines("tap UIMinimap.ButtonAct_MapPoint", "tap UIMinimap.ButtonAct_Warp");
            Assert.False(MenuShown("MenuMinimap"));
            Assert.True(GameData.warpData.currentGauge < 1f);
            Assert.True(GameData.isPlayerInWarpAnim);
            GameHost.Lines("wait 3");
            Assert.False(GameData.isPlayerInWarpAnim);
            Assert.Equal(centre, GameData.playerFleet.position);
            Assert.NotEqual(from, GameData.playerFleet.position);
        }

        [Fact]
        public void J10_ActiveSkill_CloaksTheFleetOnceItsCooldownIsOver()
        {
            GameHost.Boot();
            Random.InitState(10);
            ArrangeShip("s-laser-03", thruster: "p-engine-02");
            StartStage();

            // The skill starts cooling down when the button gets it: a tap at once does nothing.
            GameHost.Lines("open MenuFleetControl", "tap UIActiveSkillButton.ButtonAct_Skill");
            Assert.Equal(0f, PlayerFleet.cloakingTime);

            GameHost.Lines("wait 10.5", "tap UIActiveSkillButton.ButtonAct_Skill");
            float cloak = PlayerFleet.cloakingTime;
            Assert.True(cloak > 49f && cloak <= 50f);   // magnitude 10 x statDisplayWeight 5
            Assert.True(PlayerFleet.GetTypeFleetShip<SpaceShipDamage>(0).GetCloaking());

            // The one ship's charge is spent: another tap after the one-second lock does nothing.
            GameHost.Lines("wait 1.5", "tap UIActiveSkillButton.ButtonAct_Skill");
            Assert.True(PlayerFleet.cloakingTime < cloak - 1f);
        }

        [Fact]
        public void J10_Boost_HeldDrainsTheGaugeAndAnEmptyGaugeLocksItUntilHalfRefilled()
        {
            GameHost.Boot();
            Random.InitState(10);
            ArrangeShip("s-laser-03");
            StartStage();
            GameHost.Lines("open MenuFleetControl");
            var gauge = BoostGaugeUI.Instance;
            Assert.False(GameData.isBoost);

            GameHost.Lines("tap ButtonHandler.SetDownState", "wait 1");
            Assert.True(GameData.isBoost);
            Assert.InRange(gauge.transform.localScale.y, 60f, 75f);   // 30 a second

            // Empty after about 3.3 s: the boost stops though the button is still held.
            GameHost.Lines("wait 2.5");
            Assert.False(GameData.isBoost);
            Assert.False(gauge.boostButton.interactable);

            // Released, it recharges at 20 a second and unlocks past 50.
            GameHost.Lines("tap ButtonHandler.SetUpState", "wait 2");
            Assert.False(gauge.boostButton.interactable);
            GameHost.Lines("wait 1");
            Assert.True(gauge.boostButton.interactable);
            GameHost.Lines("tap ButtonHandler.SetDownState");
            Assert.True(GameData.isBoost);
        }

        [Fact]
        public void J10_HackAFortress_WithAHackerAboardAndPickUpItsLoot()
        {
            GameHost.Boot();
            Random.InitState(10);
            var ship = ArrangeShip("s-laser-03");
            var hacker = ConstData<CrewConst>.dict["crew-07"].CreateCrewData(0);
            User.crewList.Add(hacker);
            CrewData.dict[hacker.crewUId] = hacker;
            ship.crewList[0] = hacker.crewUId;
            hacker.state = CrewState.OnBoard;
            hacker.onBoardUId = ship.shipUId;
            int mineral = User.mineral.Val;

            StartStage();
            var fortress = Object.FindObjectOfType<FortressManager>();
            Assert.Equal(2, fortress.CheckTryHaking("PlayerShip", DCTeamType.none));   // blocked in its first 30 s

            // The minimap shows the fortress once it is in radar range: the fleet flies the map's edge until
            // `screen` lists it, then is steered there, and hacks it.
            string fortressAt = null;
            foreach (var corner in new[] { "2400,0,2400", "-2400,0,2400", "-2400,0,-2400", "2400,0,-2400" })
            {
                GameHost.Lines("tap BattleShipController.SetTarget " + corner);
                for (int t = 0; t < 30 && fortressAt == null; t++)
                    fortressAt = GameHost.Lines("wait 1", "screen").Split('\n').FirstOrDefault(l => l.StartsWith("point: fortress "));
                if (fortressAt != null) break;
            }
            fortressAt = "tap BattleShipController.SetTarget " + fortressAt.Substring("point: fortress ".Length).Trim();
            GameHost.Lines("open MenuFleetControl", fortressAt);
            for (int t = 0; t < 60 && fortress.currentProprietorID != "PlayerShip"; t++)
                GameHost.Lines("wait 1");
            Assert.Contains("HACKING COMPLETE", GameHost.Lines("screen"));

            // The captured fortress drops its box there; the fleet flies to it and takes it.
            var box = Object.FindObjectOfType<DropBoxContainer>();
            Assert.NotNull(box);
            Assert.Equal(mineral, User.mineral.Val);
            GameHost.Lines(fortressAt);
            for (int t = 0; t < 15 && User.mineral.Val == mineral; t++)
                GameHost.Lines("wait 1");
            Assert.Equal(mineral + 500, User.mineral.Val);
            Assert.Contains("+500", GameHost.Lines("screen"));
            Assert.False(box.gameObject.activeSelf);

            // Hacked once, the fortress is the player's: entering again says so (code 0).
            Assert.Equal(0, fortress.CheckTryHaking("PlayerShip", DCTeamType.none));
            Assert.Equal(2, fortress.CheckTryHaking("EnemyShip01", DCTeamType.none));
        }

        [Fact]
        public void Goals_WhenTimeRunsOut_SurviveIsWonAndDestroyAllWithEnemiesLeftIsLost()
        {
            GameHost.Boot();
            Random.InitState(4);
            ArrangeShip("s-laser-03", "p-laser-01");
            StartStage(OwnStage(StageConst.GoalType.survive, 10f));
            Assert.Contains(Localization.Get("obj-survive"), GameHost.Lines("screen"));
            Assert.Null(WaitFor(9, "GAMECLEAR", "GAMEOVER"));
            Assert.Equal("GAMECLEAR", WaitFor(2, "GAMECLEAR", "GAMEOVER"));
            Assert.True(PlayerFleet.GetCount() > 0);

            GameHost.Boot();
            Random.InitState(4);
            ArrangeShip("s-laser-03");
            StartStage(OwnStage(StageConst.GoalType.destroyAll, 10f));
            Assert.Equal("GAMEOVER", WaitFor(11, "GAMECLEAR", "GAMEOVER"));
            Assert.True(PlayerFleet.GetCount() > 0);
            Assert.Equal(1, CosmicRuler.Instance.ssMaker.GetShipCountAtTeam(DCTeamType.none));
        }

        [Fact]
        public void Goals_Move_IsClearedWhenTheFleetReachesTheWaypoint()
        {
            GameHost.Boot();
            Random.InitState(10);
            ArrangeShip("s-laser-03");
            StartStage(OwnStage(StageConst.GoalType.move, 0f));
            GameHost.Lines(Steer(CosmicRuler.Instance.bfArea.myTf.position));
            Assert.Equal("GOALCLEAR", WaitFor(60, "GOALCLEAR"));
            Assert.Equal(1, GameData.goalClearLevel);
        }

        [Fact]
        public void Goals_Protect_IsClearedWhenTheEnemiesAreGoneAndTheTargetStands()
        {
            GameHost.Boot();
            Random.InitState(7);
            ArrangeShip("s-laser-03", "p-laser-01");
            ArrangeShip("s-laser-03", "p-laser-01");
            StartStage(OwnStage(StageConst.GoalType.protect, 0f, StageConst.StageType.team));
            Assert.Contains(Localization.Get("obj-defenseBase"), GameHost.Lines("screen"));
            Assert.Equal(GameData.playerFleet, CosmicRuler.Instance.GetGoalTarget());
            Assert.Equal(DCTeamType.alliance, PlayerFleet.teamType);

            var enemy = CosmicRuler.Instance.ssMaker.spaceShipList.Single(f => f != GameData.playerFleet);
            for (int t = 0; t < 120 && enemy != null && !PlayMakerFSM.SentEvents.Contains("GAMEOVER"); t++)
                GameHost.Lines(Steer(enemy.position), "wait 1");
            Assert.Contains("GAMECLEAR", PlayMakerFSM.SentEvents);
            Assert.DoesNotContain("GAMEOVER", PlayMakerFSM.SentEvents);
            Assert.Equal(0, CosmicRuler.Instance.ssMaker.GetShipCountAtTeam(DCTeamType.enemy));
        }

        [Fact]
        public void Damage_ShieldsDefenceEmpIonAndLine_AndAFleetLostToTheLineEndsTheBattle()
        {
            GameHost.Boot();
            Random.InitState(3);
            ArrangeShip("s-laser-03", addon: "p-shield-01");
            StartStage();
            var ship = PlayerFleet.GetTypeFleetShip<SpaceShipDamage>(0);
            var states = new System.Collections.Generic.List<int>();
            ship.stateChanged += states.Add;
            float full = ConstData<StarShipConst>.dict["s-laser-03"].fullHp;
            Assert.Equal(full, ship.currentHP);
            Assert.Equal(500f, ship.currentSP);      // shield addon 10 x 50
            Assert.Equal(0, ship.empDef);
            Assert.Equal(0, ship.ionDef);
            int def = ship.def;

            // Its own fleet's fire does nothing; a laser is taken by the shield.
            ship.Damage("PlayerShip", "x", DCTeamType.enemy, 50f, DCDamageType.laser);
            Assert.Equal(500f, ship.currentSP);
            ship.Damage("EnemyShip01", "x", DCTeamType.enemy, 120f, DCDamageType.laser);
            Assert.Equal(380f, ship.currentSP);
            Assert.Equal(full, ship.currentHP);

            // EMP passes the shield, loses the full defence, and stuns (state 1) when empDef fails.
            ship.Damage("EnemyShip01", "x", DCTeamType.enemy, 20f, DCDamageType.emp);
            float hp = full - Mathf.Max(20 - def, 1);
            Assert.Equal(380f, ship.currentSP);
            Assert.Equal(hp, ship.currentHP);
            Assert.Contains(1, states);

            // Ion empties and stops the shield for 5 s; the hit itself loses half the defence.
            ship.Damage("EnemyShip01", "x", DCTeamType.enemy, 30f, DCDamageType.ion);
            hp -= (int)Mathf.Max(30 - def * 0.5f, 1);
            Assert.Equal(0f, ship.currentSP);
            Assert.Equal(hp, ship.currentHP);
            Assert.Contains(3, states);
            GameHost.Lines("wait 6");
            Assert.Contains(4, states);
            Assert.True(ship.currentSP > 0f);

            // Evade is a chance in percent: at 50 about half the hits miss.
            ship.evade = 50;
            Assert.InRange(Enumerable.Range(0, 1000).Count(_ => ship.CheckEvade()), 400, 600);

            // Line damage is never evaded and passes the shield.
            Assert.DoesNotContain(true, Enumerable.Range(0, 500).Select(_ => ship.CheckEvade(DCDamageType.line)));
            float sp = ship.currentSP;
            ship.Damage("Line", "Line", DCTeamType.none, 10f + def, DCDamageType.line);
            Assert.Equal(hp - 10f, ship.currentHP);
            Assert.Equal(sp, ship.currentSP);

            // The fleet's last ship lost to the line: the battle is lost, with no kill counted.
            ship.Damage("Line", "Line", DCTeamType.none, 1000f, DCDamageType.line);
            Assert.Equal(0, PlayerFleet.GetCount());
            Assert.Contains("GAMEOVER", PlayMakerFSM.SentEvents);
            Assert.Equal(0, GameData.currentDestroyShip.Val);
        }
    }
}
