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
        public void HostBootsTheFirstSceneAndTheGameCountsAsStarted()
        {
            GameHost.Boot();
            GameHost.Lines("wait 1");
            Assert.True(StartFlag.isStart);
            Assert.NotNull(DataClass.Instance);
            Assert.NotNull(DataClass.Instance.userData);
            Assert.NotNull(GameControl.Instance);
            Assert.NotNull(GameControl.Instance.currentFsm);
            Assert.NotNull(SettingData.Instance);
            Assert.NotNull(MenuProvider.Instance);
            Assert.NotNull(PurchaseHandler.Instance);
            Assert.NotNull(GameServiceManager.Instance);
            Assert.NotNull(Object.FindObjectOfType<TimerBuildRecord>());
        }

        [Fact]
        public void ConstTablesAreLoadedAndAShipsBuildCostAndUnlockStateReadThroughTheGame()
        {
            GameHost.Boot();
            var laser = ConstData<StarShipConst>.dict["s-laser-01"];
            Assert.Equal(DCCostType.Mineral, laser.buildCost[0].type);
            Assert.True(laser.buildCost[0].amount > 0);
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
            Assert.False(user.ConsumeCost(tooDear));
            Assert.Equal(100, user.mineral.Val);
            Assert.Equal(100, user.gas.Val);
            Assert.True(user.ConsumeCost(new[] { new DCCost(DCCostType.Mineral, 60), new DCCost(DCCostType.Gas, 40) }));
            Assert.Equal(40, user.mineral.Val);
            Assert.Equal(60, user.gas.Val);
        }

        [Fact]
        public void SavedPlayerDataComesBackAfterARestartWithItsLookUpsRebuilt()
        {
            string data = GameHost.Boot();
            var user = DataClass.Instance.userData;
            user.gem.Val = 1234;
            var ship = new StarShipData(ConstData<StarShipConst>.dict["s-laser-01"], 0);
            user.shipList.Add(ship);
            DCFileManager.writeCacheFile("userData", true);

            GameHost.Boot(data);
            Assert.Equal(1234, DataClass.Instance.userData.gem.Val);
            Assert.True(StarShipData.dict.ContainsKey(ship.shipUId));
        }

        [Fact]
        public void AMenuOpensAndTheBackKeyActsOnTheTopMenuByItsTag()
        {
            GameHost.Boot();
            var dlg = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor");
            int chosen = -1;
            dlg.GetComponent<MenuDialogue>().Init("Leave?", "YES", "NO", i => chosen = i);
            GameHost.Lines("wait 0.5");
            Assert.Contains("Leave?", GameHost.Lines("screen"));
            Assert.Equal(dlg, MenuProvider.GetTopMenuHasTag());

            GameHost.Lines("key Escape", "wait 0.5");
            Assert.Equal(1, chosen);
            Assert.DoesNotContain("Leave?", GameHost.Lines("screen"));
        }
    }
}
