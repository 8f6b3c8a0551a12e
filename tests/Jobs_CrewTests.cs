/*
 * Exercises crew hiring, training, dismissal and the mines through GameHost's typed lines. Taps
 * that go through the game's screens are mixed with direct edits of userData that set up a case:
 * gems, mineral, a training count or a miner added without hiring. Boot fixes the random seed
 * before the game starts. Timed work is checked through TimerBuildRecord durations and moved on
 * with `wait`. Mined income is instead set up by AwayMinutes, which dates the mining record back.
 * Expected amounts come from AppData, the cost getters and GetMineSpeedPerMin, except where a test
 * states a number.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Crew and mines: hiring and the market refill (J22), training (J23), dismissing and
    /// dropping off (J24), mining, mine upgrades and mine crew (J25).</summary>
    public class Jobs_CrewTests
    {
        /// <summary>
        /// Opens the crew menu and switches to tab 1, the hiring tab.
        /// </summary>
        static readonly string[] OpenHiring = { "open MenuCrewTab", "wait 0.5", "tap UICrewTab.ButtonAct_tabSelect 1", "wait 0.5" };
        /// <summary>
        /// The free refill, then the first recruit selected and hired.
        /// </summary>
        static readonly string[] RefillAndHire = { "tap UICrewHiring.ButtonAct_Append", "tap UICrewMarketAppend.ButtonAct_Append", "wait 0.5",
            "tap CrewSimpleEntity.ButtonAct_Select", "tap UICrewHiring.ButtonAct_HireCrew" };

        static UserData User => DataClass.Instance.userData;

        /// <summary>Boots with a fixed seed, so the recruits rolled at the start are the same each run.</summary>
        static void Boot()
        {
            // Qualified because System, which also has a Random, is imported here.
            UnityEngine.Random.InitState(7);
            GameHost.Boot();
        }

        /// <summary>
        /// Flattens groups of lines into one Lines call, so one assertion covers them all.
        /// </summary>
        static string Run(params string[][] groups) => GameHost.Lines(groups.SelectMany(g => g).ToArray());

        /// <summary>A recruit with the mining skill as main skill, joined as hiring does.</summary>
        static CrewData AddMiner()
        {
            // Built from the crew-06 const; it joins the list and the static dictionary but is not
            // bought, so no mineral is spent.
            var crew = ConstData<CrewConst>.dict["crew-06"].CreateCrewData(0);
            User.crewList.Add(crew);
            CrewData.dict.Add(crew.crewUId, crew);
            return crew;
        }

        /// <summary>Time the player spends away: the game counts mined minutes from the wall clock, which
        /// `wait` does not move, so the running "miningRes" period is dated back that much.</summary>
        static void AwayMinutes(int minutes)
        {
            var record = TimerBuildRecord.GetTimerRecord("miningRes");
            // Replaces the record's first option with a start time made by the game's own
            // MakeMineOptionString. For example, AwayMinutes(10) dates the start 10 minutes and 20
            // seconds back, the extra seconds keeping it past the tenth minute.
            record._options[0] = DataClass.Instance.MakeMineOptionString(DateTime.Now.AddMinutes(-minutes).AddSeconds(-20).ToOADate());
        }

        /// <summary>
        /// Grade plus level over every skill. One training step, whether a grade up or a level up,
        /// adds exactly 1 (checked in J23).
        /// </summary>
        static int Points(CrewData crew) => crew.skills.Sum(k => k.grade + k.levelExp.Level);

        [Fact]
        public void J22_TheFreeRefillFillsTheMarketAndARecruitIsHiredForItsCost()
        {
            Boot();
            // The three recruits rolled at boot, waiting to arrive.
            var arriving = User.crewMarketNormalStandby.ToList();
            Assert.Equal(3, arriving.Count);
            // The market is empty until the first refill.
            Assert.Empty(User.crewMarketList);

            // Nothing selected: no HIRE.
            Assert.Contains("no button: UICrewHiring.ButtonAct_HireCrew", Run(OpenHiring, new[] { "tap UICrewHiring.ButtonAct_HireCrew" }));

            // The free refill, then the first recruit in the market selected.
            string screen = GameHost.Lines(new[] { "tap UICrewHiring.ButtonAct_Append", "tap UICrewMarketAppend.ButtonAct_Append", "wait 0.5",
                "tap CrewSimpleEntity.ButtonAct_Select", "screen" });
            // The refill moves the waiting recruits into the market, in the same order.
            Assert.Equal(arriving, User.crewMarketList);
            Assert.Equal(0, User.crewMarketState.Val);
            // The free refill starts a 12-hour timer, 43200 seconds.
            Assert.Equal(43200f, TimerBuildRecord.GetTimerRecord("newCrewIncoming")._buildDurarion);
            // A fresh set of three is rolled to wait for the next refill.
            Assert.Equal(3, User.crewMarketNormalStandby.Count);
            var chosen = UICrewHiring._selectedCrew;
            // The screen prints names in upper case.
            Assert.Contains(chosen.GetName().ToUpper(), screen);

            int mineral = User.mineral.Val;
            GameHost.Lines("tap UICrewHiring.ButtonAct_HireCrew");
            // Mineral falls by exactly the recruit's hire cost.
            Assert.Equal(mineral - chosen.GetHireCost().amount, User.mineral.Val);
            Assert.Equal(new[] { chosen }, User.crewList);
            // The hire registers the recruit in the dictionary by its id.
            Assert.Same(chosen, CrewData.dict[chosen.crewUId]);
            // The other two recruits stay in the market.
            Assert.Equal(2, User.crewMarketList.Count);
            Assert.DoesNotContain(chosen, User.crewMarketList);
        }

        [Fact]
        public void J22_RefillRules_NormalWaitsForItsTimer_SGradeCostsGems_TheMarketKeepsTheNewestNine()
        {
            Boot();
            // The first free refill, which starts the timer.
            Run(OpenHiring, new[] { "tap UICrewHiring.ButtonAct_Append", "tap UICrewMarketAppend.ButtonAct_Append", "wait 0.5" });
            var first = User.crewMarketList.ToList();

            // While the 12-hour timer runs the free refill does nothing.
            GameHost.Lines("tap UICrewHiring.ButtonAct_Append", "tap UICrewMarketAppend.ButtonAct_Append", "wait 0.5");
            // A second free refill while the timer runs leaves the market as it was.
            Assert.Equal(first, User.crewMarketList);

            // S-grade refills: 300 gems each, three grade-S recruits; the market keeps the newest nine.
            User.gem.Val = 900;
            var sGrade = User.crewMarketSgradeStandby.ToList();
            for (int i = 0; i < 3; i++)
                GameHost.Lines("tap UICrewHiring.ButtonAct_AppendS", "tap UICrewMarketAppend.ButtonAct_Append", "wait 0.5");
            // The three refills took all 900 gems.
            Assert.Equal(0, User.gem.Val);
            // Three free recruits and nine paid ones make twelve, but the market holds nine.
            Assert.Equal(9, User.crewMarketList.Count);
            // The three from the free refill are the ones dropped.
            Assert.Empty(first.Intersect(User.crewMarketList));
            // The first paid refill delivers the grade-S recruits that were waiting, and they lead
            // the list once the free refill's three are gone.
            Assert.Equal(sGrade, User.crewMarketList.Take(3));
            // Every remaining recruit's first skill has grade 4.
            Assert.All(User.crewMarketList, c => Assert.Equal(4, c.skills[0].grade));

            // Without the gems: the shortage dialogue, nothing taken, the market as it was.
            var market = User.crewMarketList.ToList();
            // A fourth paid refill with no gems left.
            string screen = GameHost.Lines("tap UICrewHiring.ButtonAct_AppendS", "tap UICrewMarketAppend.ButtonAct_Append", "wait 0.5", "screen");
            Assert.Contains(Localization.Get("notEnoughGem").ToUpper(), screen);
            Assert.Equal(market, User.crewMarketList);
            Assert.Equal(0, User.gem.Val);
        }

        [Fact]
        public void J22_HiringWithTooLittleMineralShowsTheShortageAndKeepsTheRecruitInTheMarket()
        {
            Boot();
            Run(OpenHiring, new[] { "tap UICrewHiring.ButtonAct_Append", "tap UICrewMarketAppend.ButtonAct_Append", "wait 0.5",
                "tap CrewSimpleEntity.ButtonAct_Select" });
            // One mineral short of the selected recruit's cost.
            User.mineral.Val = UICrewHiring._selectedCrew.GetHireCost().amount - 1;
            string screen = GameHost.Lines("tap UICrewHiring.ButtonAct_HireCrew", "wait 0.5", "screen");
            Assert.Contains(Localization.Get("notEnoughMineral").ToUpper(), screen);
            // No one is hired, all three recruits stay, and no mineral is taken.
            Assert.Empty(User.crewList);
            Assert.Equal(3, User.crewMarketList.Count);
            Assert.Equal(UICrewHiring._selectedCrew.GetHireCost().amount - 1, User.mineral.Val);
        }

        [Fact]
        public void J23_ACrewMemberTrainsInANewlyUnlockedSlotAndTheConfirmRaisesOneSkill()
        {
            Boot();
            // A hired recruit to train.
            Run(OpenHiring, RefillAndHire);
            var crew = User.crewList.Single();
            // Values from before the slot unlock and the training, to measure them against.
            int points = Points(crew), gem = User.gem.Val, mineral = User.mineral.Val;

            // Tab 2 is training. The unlock is paid with trainingSlotUnlockCost[1] in gems, and
            // slot 2 turns from locked to "standby".
            Run(new[] { "tap UICrewTab.ButtonAct_tabSelect 2", "wait 0.5", "tap UICrewTrainingSlot.ButtonAct_UnlockSlot" });
            Assert.Equal(gem - AppData.Instance.trainingSlotUnlockCost[1].amount, User.gem.Val);
            Assert.Equal("standby", User.trainingSlot[2]);

            // The empty slot asks the FSM for the crew picker (CREW_ASSIGN), which it shows.
            Run(new[] { "tap UICrewTrainingSlot.ButtonAct_TrainingStart", "open MenuCrewTrainingList", "wait 0.5",
                "tap UICrewTrainingList.ButtonAct_Training" });
            // The picker is opened with the FSM's event.
            Assert.Contains("CREW_ASSIGN", PlayMakerFSM.SentEvents);
            // The first training is paid with trainingCost[0] in mineral.
            Assert.Equal(mineral - AppData.Instance.trainingCost[0].amount, User.mineral.Val);
            Assert.Equal(CrewState.Training, crew.state);
            Assert.Equal(1, crew.trainingCount);
            Assert.Equal(crew.crewUId, User.trainingSlot[2]);
            // The first training lasts an hour.
            Assert.Equal(3600f, TimerBuildRecord.GetTimerRecord("training-" + crew.crewUId)._buildDurarion);

            // One second past the hour finishes it.
            GameHost.Lines("wait 3601");
            Assert.Equal(CrewState.TrainingComplete, crew.state);

            // Back on the training tab (BACK took the player there), the finished slot confirms.
            string screen = Run(new[] { "tap UICrewTab.ButtonAct_tabSelect 0", "wait 0.5", "tap UICrewTab.ButtonAct_tabSelect 2", "wait 0.5",
                "tap UICrewTrainingSlot.ButtonAct_TrainingStart", "wait 0.5", "screen" });
            // Confirming frees both the crew member and the slot.
            Assert.Equal(CrewState.Standby, crew.state);
            Assert.Equal("standby", User.trainingSlot[2]);
            // The confirm raised one skill by one grade or one level, as Points counts.
            Assert.Equal(points + 1, Points(crew));
            // The result dialogue names whichever of the two happened.
            Assert.True(screen.Contains(Localization.Get("skillGradeUp").ToUpper()) || screen.Contains(Localization.Get("skillLvUp").ToUpper()));
        }

        [Fact]
        public void J23_TrainingRules_CostAndTimeGrowWithTheCount_AtMostThree_Shortfalls()
        {
            Boot();
            // A crew member added without hiring, so the mineral stays untouched.
            var crew = AddMiner();
            Run(new[] { "open MenuCrewTab", "wait 0.5", "tap UICrewTab.ButtonAct_tabSelect 2", "wait 0.5" });

            // Locked slots: the next unlock costs more gems than the player has; nothing is taken.
            User.gem.Val = AppData.Instance.trainingSlotUnlockCost[1].amount - 1;
            string screen = GameHost.Lines("tap UICrewTrainingSlot.ButtonAct_UnlockSlot", "wait 0.5", "screen");
            Assert.Contains(Localization.Get("notEnoughGem").ToUpper(), screen);
            // An empty string marks the slot as still locked.
            Assert.Equal(string.Empty, User.trainingSlot[2]);
            Assert.Equal(AppData.Instance.trainingSlotUnlockCost[1].amount - 1, User.gem.Val);

            // The second training costs trainingCost[1] and lasts two hours.
            crew.trainingCount = 1;
            // The training list is initialised again after the count is changed, before the list
            // is opened.
            UICrewTrainingList.Init(0);
            int gas = User.gas.Val;
            Run(new[] { "open MenuCrewTrainingList", "wait 0.5", "tap UICrewTrainingList.ButtonAct_Training" });
            // The second training is paid in gas.
            Assert.Equal(DCCostType.Gas, AppData.Instance.trainingCost[1].type);
            Assert.Equal(gas - AppData.Instance.trainingCost[1].amount, User.gas.Val);
            // Two hours, against one for the first training.
            Assert.Equal(7200f, TimerBuildRecord.GetTimerRecord("training-" + crew.crewUId)._buildDurarion);

            // After three trainings nothing more is charged or started.
            var other = AddMiner();
            other.trainingCount = 3;
            // The crew member is chosen by setting the list's selection directly.
            UICrewTrainingList._currentSelectedCrew = other.crewUId;
            int mineral = User.mineral.Val;
            GameHost.Lines("tap UICrewTrainingList.ButtonAct_Training");
            // A crew member with three trainings is neither charged nor put into training, and no
            // timer is made.
            Assert.Equal(mineral, User.mineral.Val);
            Assert.Equal(CrewState.Standby, other.state);
            Assert.Null(TimerBuildRecord.GetTimerRecord("training-" + other.crewUId));

            // A training the player cannot pay: the shortage dialogue and no change.
            other.trainingCount = 0;
            User.mineral.Val = AppData.Instance.trainingCost[0].amount - 1;
            screen = GameHost.Lines("tap UICrewTrainingList.ButtonAct_Training", "wait 0.5", "screen");
            Assert.Contains(Localization.Get("notEnoughMineral").ToUpper(), screen);
            Assert.Equal(CrewState.Standby, other.state);
            Assert.Equal(0, other.trainingCount);
            Assert.Equal(AppData.Instance.trainingCost[0].amount - 1, User.mineral.Val);
        }

        [Fact]
        public void J24_ACrewMemberIsDismissedOnYesKeptOnNo_AndDroppedOffFromAMine()
        {
            Boot();
            // One hired crew member to dismiss.
            Run(OpenHiring, RefillAndHire);
            var crew = User.crewList.Single();

            // "No" keeps the crew member; "yes" lets them go.
            Run(new[] { "tap UICrewTab.ButtonAct_tabSelect 0", "wait 0.5", "tap CrewSimpleEntity.ButtonAct_Select",
                "tap UICrewStandby.ButtonAct_Dismiss", "wait 0.3", "tap MenuDialogue.ButtonActSelect 1" });
            Assert.Contains(crew, User.crewList);
            // Option 0 is yes: the crew member leaves the list and the dictionary.
            Run(new[] { "tap UICrewStandby.ButtonAct_Dismiss", "wait 0.3", "tap MenuDialogue.ButtonActSelect 0" });
            Assert.Empty(User.crewList);
            Assert.False(CrewData.dict.ContainsKey(crew.crewUId));

            // A miner seated at the mineral mine is dropped off from the roster.
            var miner = AddMiner();
            // Opens the mine, selects its first crew seat, switches to the crew list and seats the
            // miner there.
            Run(new[] { "open MenuResourceTab", "wait 0.5", "tap UIResourceTab.StateChange", "wait 0.5",
                "tap UIResMineAdv.ButtonAct_SelectCrewSlot 0", "tap UIResourceTab.MineStateChange 1", "wait 0.5",
                "tap UICrewSlot.ButtonAct_Select", "tap UICrewMineList.ButtonAct_AssignCrew" });
            Assert.Equal(CrewState.OnBoard, miner.state);
            // Switching tabs 1 then 0 rebuilds the standby list, so the miner can be selected and
            // dropped off with yes.
            Run(new[] { "tap UICrewTab.ButtonAct_tabSelect 1", "wait 0.5", "tap UICrewTab.ButtonAct_tabSelect 0", "wait 0.5",
                "tap CrewSimpleEntity.ButtonAct_Select", "tap UICrewStandby.ButtonAct_DropOff", "wait 0.3", "tap MenuDialogue.ButtonActSelect 0" });
            Assert.Equal(CrewState.Standby, miner.state);
            // Dropping off clears both sides: the crew member's mine id and the mine's seat.
            Assert.Equal(string.Empty, miner.onBoardUId);
            Assert.Equal(string.Empty, User.mineralMineData.crewUIDList[0]);
        }

        [Fact]
        public void J25_TheMiningTimerPaysTheMinutesPassedUpToCapacityAndRepeatsEachMinute()
        {
            Boot();
            var mineral = User.mineralMineData;
            var gas = User.gasMineData;
            // The mining timer runs in one-minute periods.
            Assert.Equal(60f, TimerBuildRecord.GetTimerRecord("miningRes")._buildDurarion);
            // 30 below capacity, so ten minutes of mining reach the cap.
            User.mineral.Val = mineral.GetCapacity() - 30;
            int gasBefore = User.gas.Val;
            float perMin = gas.GetMineSpeedPerMin(), day = DataClass.Instance.GetMineBoost();   // the day boost the start began

            // Ten minutes away, then a wait past the 60-second timer so it fires and pays.
            AwayMinutes(10);
            GameHost.Lines("wait 61");
            Assert.Equal(mineral.GetCapacity(), User.mineral.Val);
            // Gas is the minutes times the rate, plus the day boost's share, each rounded on its
            // own. For example, 3 per minute and a boost of 0.5 give 30 + 15 = 45.
            Assert.Equal(gasBefore + Mathf.RoundToInt(perMin * 10) + Mathf.RoundToInt(perMin * 10 * day), User.gas.Val);
            // After paying, the timer is started again.
            Assert.NotNull(TimerBuildRecord.GetTimerRecord("miningRes"));

            // The next period starts when this one is paid: another minute away pays one minute.
            int gasPaid = User.gas.Val;
            AwayMinutes(1);
            GameHost.Lines("wait 61");
            // One minute away pays one minute's rate plus its boost.
            Assert.Equal(gasPaid + Mathf.RoundToInt(perMin) + Mathf.RoundToInt(perMin * day), User.gas.Val);
            // The resource tab shows the full store as capacity over capacity.
            Assert.Contains(string.Format("{0}/{1}", mineral.GetCapacity().longToSimple(true), mineral.GetCapacity().longToSimple(true)),
                GameHost.Lines("open MenuResourceTab", "wait 0.5", "tap UIResourceTab.StateChange", "wait 0.5", "screen"));

            // Above capacity, as after a reward: a payout keeps what is there.
            User.mineral.Val = mineral.GetCapacity() + 500;
            AwayMinutes(1);
            GameHost.Lines("wait 61");
            // The payout adds nothing to mineral already over capacity, and it does not cut it
            // back.
            Assert.Equal(mineral.GetCapacity() + 500, User.mineral.Val);
        }

        [Fact]
        public void J25_MineUpgradesAndAMiningCrewRaiseTheIncome_AShortfallTakesNothing()
        {
            Boot();
            var mine = User.mineralMineData;
            var miner = AddMiner();
            // No mine found yet: the level-up button waits for one (the screen shows what is missing).
            Run(new[] { "open MenuResourceTab", "wait 0.5", "tap UIResourceTab.StateChange", "wait 0.5" });
            // The level-up button is not offered while no mine has been found.
            Assert.Contains("no button: UIResMineAdv.ButtonAct_LevelUP", GameHost.Lines("tap UIResMineAdv.ButtonAct_LevelUP"));
            Assert.Equal(0, mine.level.Val);
            mine.mineNum.Val = 2;   // found in battles: enough for levels 1 and 2
            // The mine screen is closed and opened again after the mine count is set.
            Run(new[] { "tap MenuProvider.DisableMenu MenuMineMineral", "tap UIResourceTab.StateChange", "wait 0.5" });

            // The costs, stock, capacity and speed from before the upgrades, to measure against.
            DCCost levelCost = mine.GetLevelUpCost(), capacityCost = mine.GetCapacityLevelUpCost();
            int gas = User.gas.Val, mineral = User.mineral.Val, capacity = mine.GetCapacity();
            float speed = mine.GetMineSpeedPerMin();
            string screen = GameHost.Lines("tap UIResMineAdv.ButtonAct_LevelUP", "tap UIResMineAdv.ButtonAct_CapacityLevelUp", "screen");
            Assert.Equal(1, mine.level.Val);
            Assert.Equal(1, mine.capacityLevel.Val);
            // The mine level is paid in gas and the capacity level in mineral.
            Assert.Equal(gas - levelCost.amount, User.gas.Val);
            Assert.Equal(mineral - capacityCost.amount, User.mineral.Val);
            Assert.True(mine.GetMineSpeedPerMin() > speed);
            Assert.True(mine.GetCapacity() > capacity);
            Assert.Contains(mine.GetCapacity().longToSimple(true), screen);

            // Not enough gas for the next level: the shortage dialogue, no level, nothing taken.
            User.gas.Val = mine.GetLevelUpCost().amount - 1;
            screen = GameHost.Lines("tap UIResMineAdv.ButtonAct_LevelUP", "wait 0.5", "screen");
            Assert.Contains(Localization.Get("norEnoughGas").ToUpper(), screen);
            Assert.Equal(1, mine.level.Val);
            Assert.Equal(mine.GetLevelUpCost().amount - 1, User.gas.Val);

            // A miner in the mine's seat adds its skill to the income and gains mining experience.
            Run(new[] { "tap UIResMineAdv.ButtonAct_SelectCrewSlot 0", "tap UIResourceTab.MineStateChange 1", "wait 0.5",
                "tap UICrewSlot.ButtonAct_Select", "tap UICrewMineList.ButtonAct_AssignCrew", "tap UIResourceTab.MineStateChange 0", "wait 0.5" });
            Assert.Equal(miner.crewUId, mine.crewUIDList[0]);
            Assert.Equal(CrewState.OnBoard, miner.state);
            // The seated miner records the mineral mine's id.
            Assert.Equal("mine-mineral", miner.onBoardUId);
            // The skill effect is a percentage; for example, 10 gives a bonus of 0.1.
            float bonus = miner.GetSkillEffect("CrewSkillMining") / 100f;
            Assert.True(bonus > 0);

            mineral = User.mineral.Val;
            // The expected rate: the mine's speed raised by the miner's bonus, with the day boost
            // applied on top.
            float perMin = mine.GetMineSpeedPerMin() * (1 + bonus), day = DataClass.Instance.GetMineBoost();   // the start's day boost
            // Twenty minutes away, paid at the next timer tick.
            AwayMinutes(20);
            GameHost.Lines("wait 61");
            Assert.Equal(mineral + Mathf.RoundToInt(perMin * 20) + Mathf.RoundToInt(perMin * 20 * day), User.mineral.Val);
            // Mining in the seat gave the miner's first skill experience or a level.
            Assert.True(miner.skills[0].levelExp.Exp > 0 || miner.skills[0].levelExp.Level > 0);
        }
    }
}
