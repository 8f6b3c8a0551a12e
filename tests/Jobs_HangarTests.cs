/*
 * Drives hangar, formation, part-build and tech-timer jobs through the booted host's typed lines,
 * checking the user data behind each screen. Helpers grant ships, parts or crew and open a menu
 * the way its FSM state would, then each test taps buttons and drag handlers. Tests that check
 * saving keep the data folder returned by GameHost.Boot, close the screen, let frames run, and
 * boot again on that folder to read the saved values back. Taps that find no button print "no
 * button", which GameHost.Lines accepts; only error and unknown-line output fail a test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Hangar jobs from the booted host: rename (J16), formation (J17), equip (J18),
    /// part build (J19), tech level-up (J21).</summary>
    public class Jobs_HangarTests
    {
        static UserData User => DataClass.Instance.userData;

        /// <summary>No screen starts a tech upgrade: the test starts its timer as a tech screen would.</summary>
        static void StartTechTimer(int num, int level)
        {
            // Adds a timer under the tech's timer name, lasting the upgrade time for the given
            // level and ending in LevelUpTech; J21 looks that timer up by the name TechSpecial.
            TimerBuildRecord.AddTimer(TechConst.GetTechTimerName(num), TechConst.GetTechConst(num).GetUpgradeTime(level), "LevelUpTech");
        }

        /// <summary>Gives the player ships (as a ship package does) and opens the hangar on the
        /// first one, as the FSM's HANGAR state does.</summary>
        static StarShipData OpenHangarWithShips(params string[] shipIds)
        {
            // The reward call puts the ships into User.shipList, and the helper returns index 0,
            // the ship the hangar opens on.
            DataClass.Instance.PlayerGetRewardShip(shipIds);
            GameHost.Lines("open MenuShipHangarAdv", "tap MenuShipHangarAdv.SwitchState hangar", "wait 0.3");
            return User.shipList[0];
        }

        [Fact]
        public void J16_RenameAShipOnTheKeyboardShowsTheNameAndSavesItWhenTheHangarCloses()
        {
            // The data folder is kept so the later Boot can reload it and show what was saved.
            string data = GameHost.Boot();
            var ship = OpenHangarWithShips("s-laser-01");
            string before = GameHost.Lines("screen");
            string shown = GameHost.Lines("tap UIShipHangarAdv.ButtonAct_EditName", "type Nova", "wait 0.1", "screen");
            Assert.Equal("Nova", ship.shipUName);
            // The screen before the rename must not already hold the name, so the later match
            // shows that the label changed.
            Assert.DoesNotContain("Nova", before);
            Assert.Contains("Nova", shown);
            // Closing the hangar and letting 1.5 s of frames run comes before the reboot, which
            // reads the name back from StarShipData.dict.
            GameHost.Lines("tap MenuShipHangarAdv.Close", "wait 1.5");

            GameHost.Boot(data);
            Assert.Equal("Nova", StarShipData.dict[ship.shipUId].shipUName);
        }

        [Fact]
        public void J16_AnEmptyNameShowsTheDefaultNameAndALongNameIsCutTo20Letters()
        {
            GameHost.Boot();
            var ship = OpenHangarWithShips("s-laser-01");
            string defaultName = Localization.Get(ConstData<StarShipConst>.dict["s-laser-01"].shipDefaultName);
            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_EditName", "type Nova", "wait 0.1");
            // A bare "type" line enters an empty name: the ship stores "" and the label falls back
            // to the localized default name.
            string shown = GameHost.Lines("tap UIShipHangarAdv.ButtonAct_EditName", "type", "wait 0.1", "screen");
            Assert.Equal("", ship.shipUName);
            Assert.Contains(defaultName, shown);
            Assert.DoesNotContain("Nova", shown);

            // 26 letters are typed, and only the first 20 are stored.
            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_EditName", "type ABCDEFGHIJKLMNOPQRSTUVWXYZ", "wait 0.1");
            Assert.Equal("ABCDEFGHIJKLMNOPQRST", ship.shipUName);
        }

        [Fact]
        public void J16_RenameACrewMemberOnTheKeyboardShowsTheNameAndSavesIt()
        {
            string data = GameHost.Boot();
            DataClass.Instance.PlayerGetRewardCrew(0, new[] { 0 });
            var crew = User.crewList[0];
            // The crew tab gets half a second of frames before the entity's select tap, which
            // opens the standby panel whose edit button renames the member.
            GameHost.Lines("open MenuCrewTab", "wait 0.5", "tap CrewSimpleEntity.ButtonAct_Select");
            string shown = GameHost.Lines("tap UICrewStandby.ButtonAct_EditName", "type Ace", "wait 0.1", "screen");
            Assert.Equal("Ace", crew.crewUname);
            Assert.Contains("Ace", shown);
            GameHost.Lines("tap MenuCrewTab.Close", "wait 1.5");

            GameHost.Boot(data);
            Assert.Equal("Ace", CrewData.dict[crew.crewUId].crewUname);
        }

        /// <summary>The formation screen as the FSM's FORMATION state opens it (the state's call
        /// of UIShipAssignList.Init included).</summary>
        static void OpenFormation(params string[] shipIds)
        {
            DataClass.Instance.PlayerGetRewardShip(shipIds);
            GameHost.Lines("open MenuFormation", "tap UIShipAssignList.Init", "wait 0.3");
        }

        [Fact]
        public void J17_AssignAShipToTheFleetShowsTheCountAndIsSavedWhenTheScreenCloses()
        {
            string data = GameHost.Boot();
            OpenFormation("s-laser-01");
            var ship = User.shipList[0];
            // Selecting the slot and assigning it seats the ship in fleet 0 only: formationPos[0]
            // gets a point, formationPos[1] stays noPoint, and the screen shows 1 of 3 seats.
            string shown = GameHost.Lines("tap ShipListSlotUI.ButtonAct_Select", "tap UIShipAssignList.ButtonAct_AssignShip", "wait 0.1", "screen");
            Assert.NotEqual(IntVector2.noPoint, ship.formationPos[0]);
            Assert.Equal(IntVector2.noPoint, ship.formationPos[1]);
            Assert.Contains("1/3", shown);
            GameHost.Lines("tap MenuAnim.Close", "wait 1.5");

            GameHost.Boot(data);
            // After the reboot fleet 0 still counts the one ship, so closing the screen saved the
            // formation.
            Assert.Equal(1, User.GetFormationShipNum(0));
        }

        [Fact]
        public void J17_TheFleetTakesNoMoreShipsThanTheLevelAllowsAndARemovedShipLeavesIt()
        {
            GameHost.Boot();
            OpenFormation("s-laser-01", "s-laser-02", "s-missile-01", "s-pulse-01");
            int limit = User.playerLevel.GetShipLimitsForLevel();
            Assert.Equal(3, limit);
            // Four ships go one by one into a fleet limited to 3: the fourth is refused and keeps
            // noPoint, and the screen shows the limit message.
            foreach (var ship in User.shipList)
                GameHost.Lines("tap UIFormation.SelectShipByID " + ship.shipUId, "tap UIShipAssignList.ButtonAct_AssignShip");
            Assert.Equal(limit, User.GetFormationShipNum(0));
            Assert.Equal(IntVector2.noPoint, User.shipList[3].formationPos[0]);
            Assert.Contains(Localization.Get("shipLimitDesc").ToUpper(), GameHost.Lines("wait 0.5", "screen"));
            // The three seated ships hold three distinct formation points.
            var placed = User.shipList.Select(s => s.formationPos[0]).Take(3).ToList();
            Assert.Equal(3, placed.Distinct().Count());

            // Removing the second ship frees its seat and drops the count from 3 to 2.
            GameHost.Lines("tap UIFormation.SelectShipByID " + User.shipList[1].shipUId, "tap UIFormation.ButtonAct_RemoveShip");
            Assert.Equal(IntVector2.noPoint, User.shipList[1].formationPos[0]);
            Assert.Equal(limit - 1, User.GetFormationShipNum(0));
        }

        /// <summary>A ship in the hangar, two laser parts in stock and a crew member on standby.</summary>
        static StarShipData HangarWithPartsAndCrew()
        {
            // Unlocks p-laser-01 with two in stock and grants one crew member before the hangar
            // opens on a new s-laser-01.
            User.unlockedItemList.Add("p-laser-01");
            User.itemCountDict["p-laser-01"] = 2;
            DataClass.Instance.PlayerGetRewardCrew(0, new[] { 0 });
            return OpenHangarWithShips("s-laser-01");
        }

        [Fact]
        public void J18_EquipPartsAndCrewThroughTheHangarsDropHandlersAndTheStockAndCrewStateFollow()
        {
            string data = GameHost.Boot();
            var ship = HangarWithPartsAndCrew();
            var crew = User.crewList[0];

            // The first laser is dragged from the list's first tile onto the ship's first slot; a tap on the tile opens its detail.
            string detail = GameHost.Lines("tap MenuShipHangarAdv.SwitchState partsAssign", "wait 0.5",
                "tap UIPartsSlot#1.OnBeginDrag", "tap UIShipPartsSlot#1.OnDrop", "tap UIPartsSlot#1.OnEndDrag",
                "tap UIShipHangarAdv.AssignParts 1 p-laser-01", "tap UIPartsSlot#1.ButtonAct_Select", "screen");
            // The tile's detail shows the laser's stat line; the drag filled slot 0 and
            // AssignParts filled slot 1, which used up both lasers in stock.
            Assert.Contains("ATK +5(+5%)", detail);
            Assert.Equal(new[] { "p-laser-01", "p-laser-01" }, ship.weaponList);
            Assert.Equal(0, User.itemCountDict["p-laser-01"]);
            // Detaching slot 0 returns one laser to stock, then SwitchParts 1 0 moves slot 1's
            // laser into slot 0 and leaves slot 1 empty.
            GameHost.Lines("tap UIShipHangarAdv.DetachParts 0", "tap UIShipHangarAdv.SwitchParts 1 0");
            Assert.Equal(new[] { "p-laser-01", "" }, ship.weaponList);
            Assert.Equal(1, User.itemCountDict["p-laser-01"]);

            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_SwitchFullSlotMode", "tap UIShipHangarAdv.ButtonAct_SwitchFullSlotMode",
                "tap MenuShipHangarAdv.SwitchState crewAssign", "wait 0.5",
                "tap UICrewSlot#1.OnBeginDrag", "tap UIShipPartsSlot#1.OnDrop", "tap UICrewSlot#1.OnEndDrag");
            // The crew drag onto the ship's first slot puts the member's id in crewList[0] and
            // points the member's state and onBoardUId at the ship.
            Assert.Equal(crew.crewUId, ship.crewList[0]);
            Assert.Equal(CrewState.OnBoard, crew.state);
            Assert.Equal(ship.shipUId, crew.onBoardUId);
            GameHost.Lines("tap MenuShipHangarAdv.Close", "wait 1.5");

            GameHost.Boot(data);
            // After the reboot one laser is still in stock, slot 0 still holds one, and the crew
            // member is still aboard.
            Assert.Equal(1, User.itemCountDict["p-laser-01"]);
            Assert.Equal("p-laser-01", StarShipData.dict[ship.shipUId].weaponList[0]);
            Assert.Equal(CrewState.OnBoard, CrewData.dict[crew.crewUId].state);
        }

        [Fact]
        public void J18_NoStockNoSeatForABusyCrewMemberAndWhatIsReplacedOrDismissedGoesBack()
        {
            string data = GameHost.Boot();
            var ship = HangarWithPartsAndCrew();
            DataClass.Instance.PlayerGetRewardCrew(0, new[] { 0 });
            CrewData first = User.crewList[0], second = User.crewList[1];
            User.itemCountDict["p-laser-02"] = 1;

            // p-laser-02 is unlocked from the list's second tile; no BUILD shows before, and UNLOCK then gives way to BUILD.
            GameHost.Lines("tap MenuShipHangarAdv.SwitchState partsAssign", "wait 0.5", "tap UIPartsSlot#2.ButtonAct_Select");
            // Before the unlock there is no build button, so the tap prints "no button".
            Assert.Contains("no button", GameHost.Lines("tap UIPartsListSub.ButtonAct_BuildPart"));
            GameHost.Lines("tap UIPartsListSub.ButtonAct_UnlockItem");
            // Mineral is read after the unlock; a second unlock tap finds no button and the
            // mineral stays the same.
            int mineral = User.mineral.Val;
            Assert.Contains("p-laser-02", User.unlockedItemList);
            Assert.Contains("no button", GameHost.Lines("tap UIPartsListSub.ButtonAct_UnlockItem"));
            Assert.Equal(mineral, User.mineral.Val);

            // p-pulse-01 is never put in stock here, and after these taps slot 0 holds p-laser-01,
            // the last part assigned.
            GameHost.Lines("tap UIShipHangarAdv.AssignParts 0 p-pulse-01", "tap UIShipHangarAdv.AssignParts 0 p-laser-01");
            Assert.Equal("p-laser-01", ship.weaponList[0]);
            // Replacing slot 0 with p-laser-02 returns the p-laser-01 to stock, taking it from 1
            // back to 2, and uses up the single p-laser-02.
            GameHost.Lines("tap UIShipHangarAdv.AssignParts 0 p-laser-02");
            Assert.Equal("p-laser-02", ship.weaponList[0]);
            Assert.Equal(2, User.itemCountDict["p-laser-01"]);
            Assert.Equal(0, User.itemCountDict["p-laser-02"]);

            GameHost.Lines("tap UIShipHangarAdv.ButtonAct_SwitchFullSlotMode", "tap UIShipHangarAdv.ButtonAct_SwitchFullSlotMode",
                "tap MenuShipHangarAdv.SwitchState crewAssign", "wait 0.5", "tap UIShipHangarAdv.AssignCrew 0 " + first.crewUId);
            // A member in training is not seated, and the first member keeps slot 0. Back on
            // standby, the second member replaces the first, who returns to standby with no ship.
            second.state = CrewState.Training;
            GameHost.Lines("tap UIShipHangarAdv.AssignCrew 0 " + second.crewUId);
            Assert.Equal(first.crewUId, ship.crewList[0]);
            second.state = CrewState.Standby;
            GameHost.Lines("tap UIShipHangarAdv.AssignCrew 0 " + second.crewUId);
            Assert.Equal(second.crewUId, ship.crewList[0]);
            Assert.Equal(CrewState.Standby, first.state);
            Assert.Equal("", first.onBoardUId);
            // Dismissing empties the slot and puts the second member back on standby.
            GameHost.Lines("tap UIShipHangarAdv.DismissCrew 0");
            Assert.Equal("", ship.crewList[0]);
            Assert.Equal(CrewState.Standby, second.state);

            // The reboot checks that the unlock was saved and that the mineral matches the value
            // read after it.
            GameHost.Boot(data);
            Assert.Contains("p-laser-02", User.unlockedItemList);
            Assert.Equal(mineral, User.mineral.Val);
        }

        /// <summary>The part build screen on the detail of an unlocked part.</summary>
        static void OpenPartDetail(string partId)
        {
            // The part is added only when missing, so the unlock list gains no duplicate.
            if (!User.unlockedItemList.Contains(partId)) User.unlockedItemList.Add(partId);
            GameHost.Lines("open MenuPartBuild", "wait 0.3", "tap UIPartBuild.SelectParts " + partId);
        }

        [Fact]
        public void J19_BuildAPartTakesItsCostAndWhenItsTimerEndsThePartIsInStock()
        {
            GameHost.Boot();
            OpenPartDetail("p-laser-01");
            GameHost.Lines("tap UIPartBuild.ButtonAct_BuildPart", "wait 1");
            // The asserts expect 5000 mineral and 2000 gas at start; one build takes 30 and 10,
            // and until its timer ends the part counts as building, not as stock.
            Assert.Equal(5000 - 30, User.mineral.Val);
            Assert.Equal(2000 - 10, User.gas.Val);
            Assert.Equal(1, User.GetBuildCount("p-laser-01"));
            Assert.Equal(0, User.GetItemCount("p-laser-01"));

            // 30 more seconds of frames end the timer: the part moves into stock, the build count
            // and timer record clear, and the completion message shows.
            string screen = GameHost.Lines("wait 30", "screen");
            Assert.Equal(1, User.GetItemCount("p-laser-01"));
            Assert.Equal(0, User.GetBuildCount("p-laser-01"));
            Assert.Null(TimerBuildRecord.GetTimerRecord("p-laser-01"));
            Assert.Contains("Laser Cannon Mk.1 build complete", screen);
        }

        [Fact]
        public void J19_CancelRefundsTheNewestQueuedBuildAndDisassembleGivesHalfTheCostBack()
        {
            GameHost.Boot();
            OpenPartDetail("p-laser-02");
            // Two builds queue as two options on one timer record, 60 mineral each, giving 5000 -
            // 120.
            GameHost.Lines("tap UIPartBuild.ButtonAct_BuildPart", "tap UIPartBuild.ButtonAct_BuildPart", "wait 1");
            Assert.Equal(5000 - 120, User.mineral.Val);
            Assert.Equal(2, TimerBuildRecord.GetTimerRecord("p-laser-02")._options.Count);

            // Cancel refunds one build: 5000 - 120 + 60 leaves 5000 - 60 mineral, gas goes from
            // 2000 - 40 to 2000 - 20, and one option stays queued.
            GameHost.Lines("tap UIPartBuild.ButtonAct_CancelBuild");
            Assert.Equal(5000 - 60, User.mineral.Val);
            Assert.Equal(2000 - 20, User.gas.Val);
            Assert.Equal(1, User.GetBuildCount("p-laser-02"));
            Assert.Single(TimerBuildRecord.GetTimerRecord("p-laser-02")._options);

            GameHost.Lines("wait 60");
            Assert.Equal(1, User.GetItemCount("p-laser-02"));
            // Disassembly asks through a reward dialogue; choosing option 0 removes the part and
            // gives back half its cost, 30 of 60 mineral and 10 of 20 gas.
            GameHost.Lines("tap UIPartBuild.ButtonAct_DisassembelPart", "wait 0.5");
            Assert.NotNull(Object.FindObjectOfType<MenuDialogueReward>());
            GameHost.Lines("tap MenuDialogueReward.ButtonActSelect 0", "wait 0.5");
            Assert.Equal(0, User.GetItemCount("p-laser-02"));
            Assert.Equal(5000 - 60 + 30, User.mineral.Val);
            Assert.Equal(2000 - 20 + 10, User.gas.Val);
        }

        [Fact]
        public void J19_ABuildThePlayerCannotPayACancelWithNothingQueuedAndADisassemblyOfNothingChangeNothing()
        {
            GameHost.Boot();
            OpenPartDetail("p-laser-01");
            // 20 mineral is below the 30 cost: the build leaves both resources untouched, starts
            // no timer and shows a dialogue.
            User.mineral.Val = 20;
            GameHost.Lines("tap UIPartBuild.ButtonAct_BuildPart", "wait 0.5");
            Assert.Equal(20, User.mineral.Val);
            Assert.Equal(2000, User.gas.Val);
            Assert.Null(TimerBuildRecord.GetTimerRecord("p-laser-01"));
            Assert.NotNull(Object.FindObjectOfType<MenuDialogue>());

            // With nothing queued and nothing in stock, cancel and disassemble change nothing and
            // open no reward dialogue.
            GameHost.Lines("tap UIPartBuild.ButtonAct_CancelBuild", "tap UIPartBuild.ButtonAct_DisassembelPart", "wait 0.5");
            Assert.Equal(20, User.mineral.Val);
            Assert.Equal(2000, User.gas.Val);
            Assert.Null(Object.FindObjectOfType<MenuDialogueReward>());
        }

        [Fact]
        public void J21_ALevelUpAtMaxLevelKeepsTheLevel()
        {
            GameHost.Boot();
            int max = TechConst.GetTechConst(4).maxLevel;
            // The timer for the max level runs one second past its length; when it ends, the level
            // stays at max and the TechSpecial record is gone.
            User.techSpecial.currentLevel.Val = max;
            StartTechTimer(4, max);
            GameHost.Lines("wait " + (TechConst.GetTechConst(4).GetUpgradeTime(max) + 1));
            Assert.Equal(max, User.techSpecial.currentLevel.Val);
            Assert.Null(TimerBuildRecord.GetTimerRecord("TechSpecial"));
        }
    }
}
