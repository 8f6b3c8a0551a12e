/*
 * Checks the boot path through GameHost: a title start that signs in and replaces the title UI
 * with the main scene's FSM, const tables read against the player's unlock list, and cost
 * deduction that takes all or nothing.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The start, the const tables, the player's data and the menus, as the boot scene joins them.</summary>
    public class BootTests
    {
        [Fact]
        public void TheStartFromTheTitleSignsInAndReachesTheMainScenesRootFsm()
        {
            // Booted without the title steps, the start button is not usable yet: a tap before any
            // frame runs finds no button, and no GameControl exists.
            GameHost.Boot(start: false);
            Assert.Contains("no button: LoadSceneUI.ButtonAct_Start", GameHost.Lines("tap LoadSceneUI.ButtonAct_Start"));
            Assert.Null(GameControl.Instance);
            // One second of frames turns the button on, and the screen then lists only its START
            // label.
            Assert.Equal("START", Assert.Single(GameHost.Lines("wait 1", "screen").Split('\n', System.StringSplitOptions.RemoveEmptyEntries)).Trim());
            GameHost.Lines("tap LoadSceneUI.ButtonAct_Start", "wait 1");
            Assert.NotNull(GameServiceManager.Instance.playerInfo);
            Assert.Equal("main", GameControl.Instance.currentFsm.Fsm.ActiveStateName);
            Assert.NotNull(Object.FindObjectOfType<FsmMain>());
            Assert.Null(Object.FindObjectOfType<LoadSceneUI>());
        }

        [Fact]
        public void ConstTablesAreLoadedAndAShipsBuildCostAndUnlockStateReadThroughTheGame()
        {
            GameHost.Boot();
            var laser = ConstData<StarShipConst>.dict["s-laser-01"];
            Assert.Equal(DCCostType.Mineral, laser.buildCost[0].type);
            Assert.True(laser.buildCost[0].amount > 0);
            // Unlock state follows the user's unlocked list: -1 before the id is added, 1 after,
            // while s-laser-02 stays negative.
            Assert.Equal(-1, laser.GetShipUnlockState());
            DataClass.Instance.userData.unlockedItemList.Add(laser.id);
            Assert.Equal(1, laser.GetShipUnlockState());
            Assert.True(ConstData<StarShipConst>.dict["s-laser-02"].GetShipUnlockState() < 0);
            Assert.Contains(laser, StarShipConst.laserList);
            Assert.True(ConstData<TechConst>.dict.ContainsKey("TechLaser"));
        }

        [Fact]
        public void ConsumeCostTakesNothingWhenThePlayerCannotPayAndTakesTheCostWhenTheyCan()
        {
            GameHost.Boot();
            var user = DataClass.Instance.userData;
            user.mineral.Val = 100;
            user.gas.Val = 100;
            var tooDear = new[] { new DCCost(DCCostType.Mineral, 50), new DCCost(DCCostType.Gas, 150) };
            // Gas 150 is more than the 100 held, so the whole cost fails and even the affordable
            // mineral stays at 100.
            Assert.False(user.ConsumeCost(tooDear));
            Assert.Equal(100, user.mineral.Val);
            Assert.Equal(100, user.gas.Val);
            // Both parts fit: 100 - 60 leaves 40 mineral and 100 - 40 leaves 60 gas.
            Assert.True(user.ConsumeCost(new[] { new DCCost(DCCostType.Mineral, 60), new DCCost(DCCostType.Gas, 40) }));
            Assert.Equal(40, user.mineral.Val);
            Assert.Equal(60, user.gas.Val);
        }
    }
}
