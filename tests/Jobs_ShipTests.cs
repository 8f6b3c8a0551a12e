/*
 * Tests of the ship lifecycle that drive the booted host with script lines and then check
 * minerals, gas, gems, the ship list, ship states and named build timers ("build-", "upgrade-",
 * "repair-" plus the ship id). The helpers build on each other: OpenBuildScreenUnlocked pays the
 * 50-mineral unlock of s-laser-01, and BuildShipAndOpenHangar also builds a ship and lets its
 * 60-second timer run out. Costs traced through the tests include 100 mineral and 50 gas per
 * build, and 60 seconds of repair per missing hull point. Each test boots first, and a fresh boot
 * starts from the seed of 300 gems, 5000 minerals and 2000 gas.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Ship jobs from the booted host: save and load (J1), build (J11), unlock (J12),
    /// upgrade (J13), repair (J14), retire (J15) and the time skip (J20).</summary>
    public class Jobs_ShipTests
    {
        /// <summary>
        /// Reads DataClass.Instance on each access, so it sees the userData of the latest boot.
        /// </summary>
        static UserData User => DataClass.Instance.userData;

        /// <summary>
        /// The first tap confirms the build dialogue and takes the cost. The second picks blueprint
        /// 0 and creates the ship; J11 shows that choice 1 cancels instead and refunds the cost.
        /// </summary>
        static readonly string[] StartBuild =
        {
            "tap UIShipBuildDialogue.ButtonActSelect 0", "tap UIBluePrintSelect.ButtonActSelect 0",
        };

        /// <summary>The build screen with s-laser-01 unlocked, as the player leaves it after J12.</summary>
        static void OpenBuildScreenUnlocked()
        {
            GameHost.Lines("open MenuShipBuild", "tap UIShipBuildAdv.ButtonAct_Unlock", "tap MenuDialogueCost.ButtonActSelect 0");
        }

        /// <summary>Builds and confirms one s-laser-01, then opens the hangar on it (the FSM's "hangar" state).</summary>
        static StarShipData BuildShipAndOpenHangar()
        {
            // The ship list starts empty after a fresh boot, so Last() returns the ship built
            // here.
            OpenBuildScreenUnlocked();
            GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Build");
            GameHost.Lines(StartBuild);
            // Waiting 61 seconds runs past the 60-second build timer, so BuildComplete is on offer
            // when it is tapped.
            GameHost.Lines("wait 61", "tap UIShipBuildAdv.ButtonAct_BuildComplete", "tap MenuShipConfirm.ButtonActSelect 0",
                "open MenuShipHangarAdv", "tap MenuShipHangarAdv.SwitchState hangar");
            return User.shipList.Last();
        }

        /// <summary>
        /// These shortcuts read the live resource values each time, so a value taken before an
        /// action can be compared with one read after it.
        /// </summary>
        static int Mineral => User.mineral.Val;
        static int Gas => User.gas.Val;
        static int Gem => User.gem.Val;

        /// <summary>
        /// A build is started and the game quits. Rebooting from the kept data shows the Building
        /// ship, 4850 minerals (5000 less the 50 unlock and the 100 build), the ship's build timer
        /// and the unlock, while a plain Boot() starts over from the seed.
        /// </summary>
        [Fact]
        public void J1_AChangeSurvivesQuitAndAFreshDataFolderStartsFromTheSeed()
        {
            string data = GameHost.Boot();
            Assert.Equal(new[] { 300, 5000, 2000 }, new[] { Gem, Mineral, Gas });
            Assert.Empty(User.shipList);
            OpenBuildScreenUnlocked();
            GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Build");
            GameHost.Lines(StartBuild);
            GameHost.Lines("wait 2", "quit");   // the throttled save is written within a second

            GameHost.Boot(data);
            var ship = Assert.Single(User.shipList);
            Assert.Equal(ShipState.Building, ship.state);
            Assert.Equal(4850, Mineral);
            Assert.NotNull(TimerBuildRecord.GetTimerRecord("build-" + ship.shipUId));
            Assert.Contains("s-laser-01", User.unlockedItemList);

            GameHost.Boot();
            Assert.Empty(User.shipList);
            Assert.Equal(5000, Mineral);
        }

        /// <summary>
        /// Each pass builds one ship: it is still Building at 59 seconds, BuildingComplete at 61,
        /// and Standby once completed. Minerals end at 5000 - 50 - 200 and gas at 2000 - 100, and
        /// each ship is in StarShipData.dict.
        /// </summary>
        [Fact]
        public void J11_TwoShipsAreBuiltOneAfterTheOtherAndConfirmedToStandby()
        {
            GameHost.Boot();
            OpenBuildScreenUnlocked();
            for (int n = 1; n <= 2; n++)
            {
                GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Build");
                Assert.Contains("LASER CRUISER 1", GameHost.Lines("screen"));
                GameHost.Lines(StartBuild);
                var ship = User.shipList.Last();
                Assert.Equal(ShipState.Building, ship.state);
                Assert.Equal(60f, TimerBuildRecord.GetTimerRecord("build-" + ship.shipUId)._buildDurarion);
                GameHost.Lines("wait 59");
                Assert.Equal(ShipState.Building, ship.state);
                GameHost.Lines("wait 2");
                Assert.Equal(ShipState.BuildingComplete, ship.state);
                GameHost.Lines("tap UIShipBuildAdv.ButtonAct_BuildComplete", "wait 0.5");
                Assert.Equal(ShipState.Standby, ship.state);
                Assert.Contains("Laser Cruiser 1", GameHost.Lines("screen"));
                GameHost.Lines("tap MenuShipConfirm.ButtonActSelect 0");
                Assert.Equal(n, User.shipList.Count);
            }
            Assert.Equal(5000 - 50 - 2 * 100, Mineral);
            Assert.Equal(2000 - 2 * 50, Gas);
            Assert.True(User.shipList.All(s => s.state == ShipState.Standby && StarShipData.dict.ContainsKey(s.shipUId)));
        }

        /// <summary>
        /// With 99 minerals, under the build cost of 100, the build is refused and nothing is
        /// charged. With 1000, the dialogue takes 100 and cancelling the blueprint gives it back.
        /// Once a build of this type is running, BUILD is no longer on offer.
        /// </summary>
        [Fact]
        public void J11_ABuildThePlayerCannotPayOrOfATypeAlreadyBuildingTakesNothing_ACancelledBlueprintRefunds()
        {
            GameHost.Boot();
            OpenBuildScreenUnlocked();
            User.mineral.Val = 99;
            GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Build", "tap UIShipBuildDialogue.ButtonActSelect 0", "wait 0.5");
            Assert.Contains("NOT ENOUGH MINERAL. GET MORE?", GameHost.Lines("screen"));
            Assert.Equal(new[] { 99, 2000 }, new[] { Mineral, Gas });
            Assert.Empty(User.shipList);
            // Choice 1 dismisses the GET MORE dialogue without leaving the screen.
            GameHost.Lines("tap MenuDialogue.ButtonActSelect 1");

            User.mineral.Val = 1000;
            GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Build", "tap UIShipBuildDialogue.ButtonActSelect 0");
            Assert.Equal(900, Mineral);
            GameHost.Lines("tap UIBluePrintSelect.ButtonActSelect 1");
            Assert.Equal(new[] { 1000, 2000 }, new[] { Mineral, Gas });
            Assert.Empty(User.shipList);

            GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Build");
            GameHost.Lines(StartBuild);
            // A type already building shows its timer and SKIP, not BUILD.
            Assert.Contains("no button: UIShipBuildAdv.ButtonAct_Build", GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Build"));
            Assert.Equal(900, Mineral);
            Assert.Single(User.shipList);
        }

        /// <summary>
        /// A locked ship offers UNLOCK in place of BUILD, so the tap finds no button, opens no
        /// dialogue and takes nothing.
        /// </summary>
        [Fact]
        public void J11_ALockedShipShowsUnlockNotBuild_SoATapOnBuildIsRefusedAndTakesNothing()
        {
            GameHost.Boot();
            string screen = GameHost.Lines("open MenuShipBuild", "screen");
            Assert.Contains("UNLOCK", screen);
            Assert.DoesNotContain("BUILD", screen);
            Assert.Contains("no button: UIShipBuildAdv.ButtonAct_Build", GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Build", "wait 0.5"));
            Assert.Null(UnityEngine.Object.FindObjectOfType<UIShipBuildDialogue>());
            Assert.Equal(new[] { 5000, 2000 }, new[] { Mineral, Gas });
            Assert.Empty(User.shipList);
        }

        /// <summary>
        /// The ship unlock costs 50 minerals (5000 to 4950) and the part unlock costs 40 (down to
        /// 4910). Once unlocked, neither offers its unlock again.
        /// </summary>
        [Fact]
        public void J12_AShipAndAPartAreUnlockedForTheirCost()
        {
            GameHost.Boot();
            GameHost.Lines("open MenuShipBuild", "tap UIShipBuildAdv.ButtonAct_Unlock", "wait 0.5");
            Assert.Contains("UNLOCK THIS SHIP?", GameHost.Lines("screen"));
            GameHost.Lines("tap MenuDialogueCost.ButtonActSelect 0");
            Assert.Contains("s-laser-01", User.unlockedItemList);
            Assert.Equal(4950, Mineral);
            // Unlocked, it shows BUILD: a second unlock is not offered.
            Assert.Contains("no button", GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Unlock"));

            GameHost.Lines("open MenuPartBuild", "tap UIPartBuild.SelectParts p-laser-01", "tap UIPartBuild.ButtonAct_UnlockItem");
            Assert.Contains("p-laser-01", User.unlockedItemList);
            // The unlock closes its view; an unlocked part opens the detail, which has no UNLOCK.
            Assert.Contains("no button", GameHost.Lines("tap UIPartBuild.ButtonAct_UnlockItem", "tap UIPartBuild.SelectParts p-laser-01",
                "tap UIPartBuild.ButtonAct_UnlockItem"));
            Assert.Equal(4910, Mineral);
        }

        /// <summary>
        /// 49 minerals is short of the ship's 50, and 39 is short of the part's 40. The cancelled
        /// unlock at 5000 charges nothing either, so the unlocked list stays empty.
        /// </summary>
        [Fact]
        public void J12_AnUnlockThePlayerCannotPayOrCancelsUnlocksNothing()
        {
            GameHost.Boot();
            User.mineral.Val = 49;
            GameHost.Lines("open MenuShipBuild", "tap UIShipBuildAdv.ButtonAct_Unlock", "tap MenuDialogueCost.ButtonActSelect 0", "wait 0.5");
            Assert.Contains("NOT ENOUGH MINERAL. GET MORE?", GameHost.Lines("screen"));
            GameHost.Lines("tap MenuDialogue.ButtonActSelect 1");
            User.mineral.Val = 5000;
            GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Unlock", "tap MenuDialogueCost.ButtonActSelect 1");
            User.mineral.Val = 39;
            GameHost.Lines("open MenuPartBuild", "tap UIPartBuild.SelectParts p-laser-01", "tap UIPartBuild.ButtonAct_UnlockItem");
            Assert.Empty(User.unlockedItemList);
            Assert.Equal(39, Mineral);
        }

        /// <summary>
        /// The ship's upgrade to s-laser-02 is unlocked first. The upgrade costs the target's
        /// 200/100 less half the ship's own 100/50, so 150 minerals and 75 gas. It runs a
        /// 120-second timer, and confirming it leaves the ship in Standby as s-laser-02.
        /// </summary>
        [Fact]
        public void J13_AShipIsUpgradedForTheTargetCostLessHalfItsOwn()
        {
            GameHost.Boot();
            var ship = BuildShipAndOpenHangar();
            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_Upgrade", "tap UIShipUpgradeEntity.ButtonAct_Unlock");
            Assert.Contains("s-laser-02", User.unlockedItemList);
            int mineral = Mineral, gas = Gas;
            GameHost.Lines("tap UIShipUpgrade.ButtonAct_Upgrade 0");
            Assert.Equal(new[] { mineral - (200 - 50), gas - (100 - 25) }, new[] { Mineral, Gas });
            GameHost.Lines("tap UIBluePrintSelect.ButtonActSelect 0");
            Assert.Equal(ShipState.Upgrade, ship.state);
            Assert.Equal(120f, TimerBuildRecord.GetTimerRecord("upgrade-" + ship.shipUId)._buildDurarion);
            GameHost.Lines("wait 121");
            Assert.Equal(ShipState.UpgradComplete, ship.state);
            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_UpgradeConfirm", "wait 0.5");
            Assert.Equal(ShipState.Standby, ship.state);
            Assert.Equal("s-laser-02", ship.shipId);
            Assert.Contains("Laser Cruiser 2", GameHost.Lines("screen"));
        }

        [Fact]
        public void J13_ACancelledUpgradeRefundsWhatWasCharged()
        {
            GameHost.Boot();
            var ship = BuildShipAndOpenHangar();
            // The unlock is added straight to the list so the test goes directly to the upgrade.
            User.unlockedItemList.Add("s-laser-02");
            int mineral = Mineral, gas = Gas;
            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_Upgrade", "tap UIShipUpgrade.ButtonAct_Upgrade 0", "tap UIBluePrintSelect.ButtonActSelect 1");
            // Charged 200-50 / 100-25, and the same given back.
            Assert.Equal(new[] { mineral, gas }, new[] { Mineral, Gas });
            Assert.Equal(ShipState.Standby, ship.state);
            Assert.Null(TimerBuildRecord.GetTimerRecord("upgrade-" + ship.shipUId));

            // 10 minerals is short of the 150 the upgrade needs.
            User.mineral.Val = 10;
            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_Upgrade", "tap UIShipUpgrade.ButtonAct_Upgrade 0", "wait 0.5");
            Assert.Contains("NOT ENOUGH MINERAL. GET MORE?", GameHost.Lines("screen"));
            Assert.Equal(10, Mineral);
        }

        /// <summary>
        /// Hull 98 is 2 points short of 100, so at a minute a point the timer runs for 120 seconds.
        /// The hull stays at 98 until the timer ends, then jumps to 100 and the ship returns to
        /// Standby.
        /// </summary>
        [Fact]
        public void J14_ARepairTakesAMinuteAPointOfHullAndRestoresItTo100()
        {
            GameHost.Boot();
            var ship = BuildShipAndOpenHangar();
            ship.currentHullHp = 98;   // as a battle leaves it
            // RefreshUI lets the slot pick up the hull that was set directly, before REPAIR is
            // tapped.
            GameHost.Lines("tap UIShipHangarSlot.RefreshUI", "tap UIShipHangarSlot.ButtonAct_Repair", "wait 0.5");
            Assert.Contains("REPAIR THIS SHIP? IT TAKES", GameHost.Lines("screen"));
            GameHost.Lines("tap MenuDialogue.ButtonActSelect 0");
            Assert.Equal(ShipState.Repair, ship.state);
            Assert.Equal(120f, TimerBuildRecord.GetTimerRecord("repair-" + ship.shipUId)._buildDurarion);
            GameHost.Lines("wait 119");
            Assert.Equal(98, ship.currentHullHp);
            GameHost.Lines("wait 2");
            Assert.Equal(100, ship.currentHullHp);
            Assert.Equal(ShipState.Standby, ship.state);

            // Only a ship in standby can start a repair.
            ship.state = ShipState.Upgrade;
            GameHost.Lines("tap UIShipHangarSlot.ButtonAct_Repair");
            Assert.DoesNotContain("REPAIR THIS SHIP? IT TAKES", string.Join("", GameHost.Lines("screen")));
        }

        /// <summary>
        /// The ship is given a crew member linked in both directions, and a part, as the equip job
        /// leaves them. Cancelling keeps the ship. Retiring returns 50/25, half the 100/50 build
        /// cost, removes the ship from the list and the dict, puts the part back in stock, and
        /// frees the crew member.
        /// </summary>
        [Fact]
        public void J15_ARetiredShipGivesHalfItsBuildCostBackAndReleasesItsPartsAndCrew()
        {
            GameHost.Boot();
            var ship = BuildShipAndOpenHangar();
            var crew = ConstData<CrewConst>.list[0].CreateCrewData(1);
            User.crewList.Add(crew);
            CrewData.dict[crew.crewUId] = crew;
            crew.state = CrewState.OnBoard;
            crew.onBoardUId = ship.shipUId;
            ship.crewList[0] = crew.crewUId;
            ship.weaponList[0] = "p-laser-01";   // as the equip job leaves them
            int mineral = Mineral, gas = Gas;

            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_RetireShip", "tap MenuDialogueReward.ButtonActSelect 1");
            Assert.Single(User.shipList);
            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_RetireShip", "wait 0.5");
            Assert.Contains("RETIRE THIS SHIP? ", GameHost.Lines("screen"));
            GameHost.Lines("tap MenuDialogueReward.ButtonActSelect 0");
            Assert.Equal(new[] { mineral + 50, gas + 25 }, new[] { Mineral, Gas });
            Assert.Empty(User.shipList);
            Assert.False(StarShipData.dict.ContainsKey(ship.shipUId));
            Assert.Equal(1, User.itemCountDict["p-laser-01"]);
            Assert.Equal(CrewState.Standby, crew.state);
            Assert.Equal(string.Empty, crew.onBoardUId);
        }

        /// <summary>
        /// The 60-second build is under the three-minute limit, so the skip completes it, removes
        /// its timer and leaves gems at 300.
        /// </summary>
        [Fact]
        public void J20_ABuildUnderThreeMinutesIsSkippedFree()
        {
            GameHost.Boot();
            OpenBuildScreenUnlocked();
            GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Build");
            GameHost.Lines(StartBuild);
            var ship = User.shipList.Last();
            GameHost.Lines("tap UIShipBuildAdv.ButtonAct_Skip", "wait 0.5", "tap MenuDialogueTimeSkip.ButtonAct_3TimeSkip");
            Assert.Equal(ShipState.BuildingComplete, ship.state);
            Assert.Null(TimerBuildRecord.GetTimerRecord("build-" + ship.shipUId));
            Assert.Equal(300, Gem);
        }

        /// <summary>
        /// Hull 50 means 3000 seconds of repair. The ad takes 900 seconds off, so 2097 to 2100
        /// seconds remain, allowing for the waits. One gem cannot pay for the skip and changes
        /// nothing, while 300 gems finish the repair for 7.
        /// </summary>
        [Fact]
        public void J20_ALongerTimerIsSkippedForGemsOrShortenedFifteenMinutesByAnAd_ShortOfGemsNothingChanges()
        {
            GameHost.Boot();
            var ship = BuildShipAndOpenHangar();
            ship.currentHullHp = 50;   // 50 minutes of repair
            GameHost.Lines("tap UIShipHangarSlot.RefreshUI", "tap UIShipHangarSlot.ButtonAct_Repair", "tap MenuDialogue.ButtonActSelect 0");
            var timer = TimerBuildRecord.GetTimerRecord("repair-" + ship.shipUId);

            // The root FSM's PMCallRequestAds step loads the ads.
            GameHost.Lines("tap AdmobHandler.RequestAllAds", "tap UIShipHangarSlot.ButtonAct_RepairSkip", "wait 0.5",
                "tap MenuDialogueTimeSkip.ButtonAct_TimeSkipRewardAd", "wait 0.5");
            // Counts the ad view that shortened the timer.
            Assert.Equal(1, User.adRewardsViewCount.Val);
            Assert.Equal(ShipState.Repair, ship.state);
            Assert.InRange(timer._buildEndRealTime - UnityEngine.Time.realtimeSinceStartup, 3000 - 900 - 3, 3000 - 900);

            User.gem.Val = 1;
            GameHost.Lines("tap UIShipHangarSlot.ButtonAct_RepairSkip", "wait 0.5", "tap MenuDialogueTimeSkip.ButtonAct_TimeSkip", "wait 0.5");
            Assert.Contains("NOT ENOUGH GEMS. GO TO THE SHOP?", GameHost.Lines("screen"));
            Assert.Equal(ShipState.Repair, ship.state);
            Assert.Equal(1, Gem);
            GameHost.Lines("tap MenuDialogue.ButtonActSelect 1");

            // With enough gems the skip ends the repair, and the ship is back in Standby with hull
            // at 100.
            User.gem.Val = 300;
            GameHost.Lines("tap UIShipHangarSlot.ButtonAct_RepairSkip", "wait 0.5", "tap MenuDialogueTimeSkip.ButtonAct_TimeSkip");
            Assert.Equal(300 - 7, Gem);   // ceil(2099 s / 300 s a gem)
            Assert.Equal(ShipState.Standby, ship.state);
            Assert.Equal(100, ship.currentHullHp);
        }
    }
}
