/*
 * Tests that boot the game host, drive it with script lines (open, tap, wait, key, screen) and
 * then read back user data, on-screen text and sent FSM events for missions, daily attendance,
 * tips, result screens, achievements and scores. Each test starts with GameHost.Boot, because the
 * User, menu and FSM lookups used here read from the booted game. The helpers lean on that shared
 * state: Slot and Mission pick one live component by its data, and DayCheck rewinds the stored
 * attendance date before running the day-check state. Tests that keep Boot's returned string
 * reboot from it later to show that a reward was saved.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Tests
{
    /// <summary>Reward jobs from the booted host: missions (J29), attendance (J30), tips (J31),
    /// achievements, scores and result screens (J32).</summary>
    public class Jobs_RewardTests
    {
        /// <summary>
        /// Reads DataClass.Instance on every access rather than holding a reference, so after a
        /// reboot it returns whatever userData is current then.
        /// </summary>
        static UserData User => DataClass.Instance.userData;

        /// <summary>One of several slots on screen, found by its data (`tap TYPE#N` reaches it by its place).</summary>
        static T Slot<T>(Func<T, bool> match) where T : Component
        {
            // Single throws when no slot or more than one slot matches, so each matcher must pick
            // out exactly one live component; a test then fails instead of acting on the wrong
            // slot.
            return UnityEngine.Object.FindObjectsOfType<T>().Single(match);
        }

        /// <summary>
        /// True while MenuProvider reports the named menu as active; the tip tests use it on tip
        /// menus such as tip-crew.
        /// </summary>
        static bool Shown(string menu) => MenuProvider.Instance.GetActiveMenu(menu);

        /// <summary>The root FSM's day-check state (PMDayAttCheck), on a day after the last one counted.</summary>
        static void DayCheck(int daysSinceLast = 1)
        {
            // Zero means no day has been counted yet, so the date is left alone and the check
            // takes its first-day path. Otherwise the date is set N days back as an OLE Automation
            // date: 1 reads as the next day in a streak, and 2 leaves a day out, which J30 shows
            // resetting chainAttCount to 1.
            if (User.lastAttendanceDate != 0)
                User.lastAttendanceDate = DateTime.Now.Date.AddDays(-daysSinceLast).ToOADate();
            // Calls the state's OnEnter directly, with no FSM running it, so the check happens at
            // once and the asserts can follow straight after.
            new PMDayAttCheck().OnEnter();
        }

        /// <summary>
        /// The script line that opens MenuMissionList over MenuTop, shared by the mission tests.
        /// </summary>
        const string OpenMissions = "tap MenuProvider.OverlapMenu MenuMissionList MenuTop";

        /// <summary>J22's free market refill, which counts for mission targetmid-006.</summary>
        static void RefillCrewMarket()
        {
            // The waits let each tab and dialogue come up before the next tap reaches for its
            // button.
            GameHost.Lines("open MenuCrewTab", "wait 0.5", "tap UICrewTab.ButtonAct_tabSelect 1", "wait 0.5",
                "tap UICrewHiring.ButtonAct_Append", "tap UICrewMarketAppend.ButtonAct_Append", "wait 0.5");
        }

        /// <summary>
        /// Finds a mission slot by its missionDesc key, for example "md-006", so the check does not
        /// depend on the slot's place in the list.
        /// </summary>
        static MissionSlot Mission(string desc) => Slot<MissionSlot>(s => s.missionData.missionDesc == desc);

        /// <summary>
        /// One market refill brings md-006 to 1/1. Claiming it raises gems from the seed's 300 to
        /// 320, and the gift dialogue shows x20. Once the dialogue closes the goal rises to 1/3,
        /// and rebooting from the saved data keeps both the gems and the claim count.
        /// </summary>
        [Fact]
        public void J29_ACountingJobFillsItsMissionAndClaimingItPaysTheRewardAndRaisesTheGoal()
        {
            // The returned data string is kept so the test can reboot from it at the end.
            string data = GameHost.Boot();
            RefillCrewMarket();
            string list = GameHost.Lines(OpenMissions, "wait 0.5", "screen");
            Assert.Contains("Refill the crew market", list);
            Assert.Equal("1/1", Mission("md-006").missionGoal.text);

            string gift = GameHost.Lines("tap MissionSlot.ButtonAct_getReward", "wait 0.2", "screen");
            Assert.Equal(320, User.gem.Val);
            Assert.Equal(1, User.GetMissionRewardCount("targetmid-006", false));
            Assert.Contains("REWARD", gift);
            Assert.Equal("x20", UnityEngine.Object.FindObjectOfType<MenuDialogueGift>().creditSlot.gemSlot.resAmount.text);

            GameHost.Lines("tap MenuDialogueGift.ButtonAct_Close", "wait 0.2");
            Assert.Null(UnityEngine.Object.FindObjectOfType<MenuDialogueGift>());
            // Progress stays at 1 while the goal moves up to its next step of 3.
            Assert.Equal("1/3", Mission("md-006").missionGoal.text);

            // Booting from the kept data shows that the claim and the 20 gems were written out.
            GameHost.Boot(data);
            Assert.Equal(320, User.gem.Val);
            Assert.Equal(1, User.GetMissionRewardCount("targetmid-006", false));
        }

        /// <summary>
        /// The day check runs first so the daily missions are set up. A tap on a mission below its
        /// goal pays nothing and opens no gift dialogue.
        /// </summary>
        [Fact]
        public void J29_AMissionPaysOnlyAtItsGoalAndTodaysProgressStartsAgainOnANewDay()
        {
            GameHost.Boot();
            DayCheck();
            GameHost.Lines(OpenMissions, "wait 0.5", "tap MissionSlot.ButtonAct_getReward", "wait 0.2");
            Assert.Equal(300, User.gem.Val);
            Assert.Null(UnityEngine.Object.FindObjectOfType<MenuDialogueGift>());
            Assert.Equal(0, User.GetMissionRewardCount("targetmid-006", false));

            RefillCrewMarket();
            // The list is closed and reopened so its slots pick up the refill's progress.
            GameHost.Lines("tap MenuProvider.DisableMenu MenuMissionList", OpenMissions, "wait 0.5");
            GameHost.Lines("tap MissionSlot#3.ButtonAct_getReward", "wait 0.2", "tap MenuDialogueGift.ButtonAct_Close");   // daymd-006, the third slot
            Assert.Contains("no button", GameHost.Lines("tap MissionSlot#3.ButtonAct_getReward"));   // claimed: it shows DONE
            // These taps on the first slot claim the next rewards that are ready. Together with
            // the daily claim above, they bring minerals to 6000 and gems to 320, and a later tap
            // pays nothing more.
            GameHost.Lines("tap MissionSlot.ButtonAct_getReward", "wait 0.2", "tap MenuDialogueGift.ButtonAct_Close", "tap MissionSlot.ButtonAct_getReward", "wait 0.2");
            Assert.Equal(5000 + 1000, User.mineral.Val);
            Assert.Equal(320, User.gem.Val);
            Assert.Equal("1/3", Mission("md-006").missionGoal.text);
            Assert.Equal("0/1", Mission("daymd-001").missionGoal.text);

            // A new day resets the daily missions to 0/1 and clears the daily claim count, while
            // md-006 keeps its 1/3.
            DayCheck();
            GameHost.Lines("tap MenuProvider.DisableMenu MenuMissionList", OpenMissions, "wait 0.5");
            Assert.Equal("0/1", Mission("daymd-006").missionGoal.text);
            Assert.Equal(0, User.GetMissionRewardCount("targetmid-006", true));
            Assert.Equal("1/3", Mission("md-006").missionGoal.text);
        }

        /// <summary>
        /// Booting runs the day check, so day 1 already shows its x1,000 reward, not yet claimed.
        /// </summary>
        [Fact]
        public void J30_TheDayCheckMarksTheFirstDayAndTakingItOnTheAttendanceScreenPaysItsReward()
        {
            string data = GameHost.Boot();   // the root FSM's day check marked the first day
            string screen = GameHost.Lines("open MenuAttendance", "wait 0.2", "screen");
            Assert.Contains("DAY 1", screen);
            Assert.Contains("x1,000", screen);
            Assert.DoesNotContain("CLAIMED", screen);

            string after = GameHost.Lines("tap GiftAttSlot.ButtonAct_Select", "wait 0.2", "screen");
            Assert.Equal(5000 + 1000, User.mineral.Val);
            // After the claim, slot 0 of the daily table holds 0. In these tests 1 marks a reward
            // that can still be taken.
            Assert.Equal(0, User.getDailyAttRewardTable[0]);
            Assert.Contains("REWARD", after);
            Assert.Contains("CLAIMED", after);

            GameHost.Boot(data);
            Assert.Equal(5000 + 1000, User.mineral.Val);
            // The reboot keeps both the paid 1000 minerals and the count of one attended day.
            Assert.Equal(1, User.attDailyCount);
        }

        [Fact]
        public void J30_EachRewardPaysOnceOnItsDayAndStreaksAndTheWeekCountAsTheDaysPass()
        {
            GameHost.Boot();                 // the root FSM's day check counted the first day
            // A second check on the same day leaves the count at 1.
            new PMDayAttCheck().OnEnter();   // the same day again
            Assert.Equal(1, User.attDailyCount);
            // A double tap on the day-1 slot pays only once: minerals rise by 1000, not 2000.
            GameHost.Lines("open MenuAttendance", "wait 0.2", "tap GiftAttSlot.ButtonAct_Select", "tap GiftAttSlot.ButtonAct_Select",
                "tap MenuDialogueGift.ButtonAct_Close");
            // The day-2 daily slot and the first streak slot are not reached yet, so selecting
            // them leaves gas at 2000 and gems at 300.
            Slot<GiftAttSlot>(s => s.type == 0 && s.numId == 1).ButtonAct_Select();
            Slot<GiftAttSlot>(s => s.type == 1 && s.numId == 0).ButtonAct_Select();
            Assert.Equal(5000 + 1000, User.mineral.Val);
            Assert.Equal(2000, User.gas.Val);
            Assert.Equal(300, User.gem.Val);

            // Two more consecutive days make a streak of 3, which sets the first streak reward
            // ready (1).
            DayCheck();
            DayCheck();
            Assert.Equal(3, User.chainAttCount);
            Assert.Equal(1, User.getChainAttRewardTable[0]);
            // Taking the streak reward pays 30 gems and clears its entry back to 0.
            Slot<GiftAttSlot>(s => s.type == 1 && s.numId == 0).ButtonAct_Select();
            Assert.Equal(300 + 30, User.gem.Val);
            Assert.Equal(0, User.getChainAttRewardTable[0]);

            // A two-day gap resets the streak to 1, yet the weekly count still rises, to 4.
            DayCheck(2);
            Assert.Equal(1, User.chainAttCount);
            Assert.Equal(4, User.attDailyCount);
            DayCheck(); DayCheck(); DayCheck();
            Assert.Equal(7, User.attDailyCount);
            // An eighth day begins a new week: the count goes back to 1 and only day 1's reward is
            // ready.
            DayCheck();
            Assert.Equal(1, User.attDailyCount);
            Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0 }, User.getDailyAttRewardTable);
        }

        /// <summary>
        /// A first crew-tab visit shows tip-crew and sets the crew flag to 1, so a later visit
        /// shows no tip. Starting the tip from the tip list clears the flag, closes the list,
        /// selects tab 3 and sends MANAGE, after which the crew tab shows the tip again.
        /// </summary>
        [Fact]
        public void J31_AFirstVisitShowsItsTipOnceAndTheTipListStartsItAgainThroughTheManagementScreen()
        {
            GameHost.Boot();
            GameHost.Lines("open MenuCrewTab", "wait 0.5");
            Assert.True(Shown("tip-crew"));
            Assert.Equal(1, FlagData.GetFlag("crew"));
            GameHost.Lines("key Escape");   // the back key closes the tip (its MenuAnimator's BackEvent)
            Assert.False(Shown("tip-crew"));
            MenuProvider.Instance.CloseMenu("MenuCrewTab");   // as the FSM's BACK closes it
            // The wait between closing and reopening lets the close finish before the menu is
            // opened again.
            GameHost.Lines("wait 0.5", "open MenuCrewTab", "wait 0.5");
            Assert.False(Shown("tip-crew"));
            MenuProvider.Instance.CloseMenu("MenuCrewTab");

            string list = GameHost.Lines("wait 0.5", "open MenuTipList", "wait 0.2", "screen");
            Assert.Contains("Crew", list);
            // Tab 0 on a tip slot goes with a reward not yet taken; the next test sets
            // rewardTip-crew and sees tab 1.
            Assert.Equal(0, Slot<GiftSimpleSlot>(s => s.tipRewardId == "crew").stateTab.GetCurrentTab());
            GameHost.Lines("tap GiftSimpleSlot.ButtonAct_StartTip", "wait 0.5");
            Assert.False(Shown("MenuTipList"));
            Assert.Equal(0, FlagData.GetFlag("crew"));
            // Tab 3 is the one the MANAGE route uses to reach the crew tab.
            Assert.Equal(3, UISub.currentTabNum);
            Assert.Equal("MANAGE", PlayMakerFSM.SentEvents.Last());

            GameHost.Lines("open MenuCrewTab", "wait 0.5");   // the crew tab, as the MANAGE state opens it
            Assert.True(Shown("tip-crew"));
            Assert.Contains("Crew", GameHost.Lines("screen"));
        }

        /// <summary>
        /// With tipEnable at 0, a first visit shows no tip; the setting is put back to 1 before the
        /// tip-list checks. A taken reward switches the crew slot to its replay tab. The playerInfo
        /// and crew-2 tips open their menus directly without sending MANAGE, while a replay clears
        /// the crew flag and sends MANAGE.
        /// </summary>
        [Fact]
        public void J31_TipsTurnedOffStayClosedSomeTipsOpenDirectlyAndATakenRewardOffersAReplay()
        {
            GameHost.Boot();
            SettingData.Instance.tipEnable = 0;
            GameHost.Lines("open MenuCrewTab", "wait 0.5");
            Assert.False(Shown("tip-crew"));
            MenuProvider.Instance.CloseMenu("MenuCrewTab");
            SettingData.Instance.tipEnable = 1;

            User.SetFlag("rewardTip-crew", 1);
            GameHost.Lines("wait 0.5", "open MenuTipList", "wait 0.2");
            Assert.Equal(1, Slot<GiftSimpleSlot>(s => s.tipRewardId == "crew").stateTab.GetCurrentTab());
            Slot<GiftSimpleSlot>(s => s.tipRewardId == "playerInfo").ButtonAct_StartTip();
            Assert.True(Shown("tip-playerInfo"));
            Assert.DoesNotContain("MANAGE", PlayMakerFSM.SentEvents);

            // The flag is set as if the tip had been seen, so the replay has a flag to clear.
            FlagData.SetFlag("crew", 1);
            GameHost.Lines("open MenuTipList", "wait 0.2", "tap GiftSimpleSlot.ButtonAct_ReplayTip", "wait 0.2");
            Assert.Equal(0, FlagData.GetFlag("crew"));
            Assert.Equal("MANAGE", PlayMakerFSM.SentEvents.Last());
            GameHost.Lines("open MenuTipList", "wait 0.2");
            Slot<GiftSimpleSlot>(s => s.tipRewardId == "crew-2").ButtonAct_StartTip();
            Assert.True(Shown("tip-crew-2"));
        }

        /// <summary>
        /// Pushing FsmGameResult makes it GameControl's current FSM. Each result screen then shows
        /// its value and sends CONTINUE on Next, giving three CONTINUE events in order.
        /// </summary>
        [Fact]
        public void J32_TheResultScreensShowTheLevelAndTheFindAndEachContinuesTheResultFlow()
        {
            GameHost.Boot();
            GameHost.Lines("tap GameControl.PushFsmEntity FsmGameResult");   // as PMPushFSM does
            Assert.Same(GameControl.Instance.currentFsm, FsmGameResult.currentFsm);

            // At stored level 4 the level-up screen shows 5, the level being reached.
            User.playerLevel.Level = 4;
            Assert.Contains("LEVEL UP", GameHost.Lines("open MenuLevelUp", "screen"));
            Assert.Equal("5", Slot<UILevelUp>(_ => true).levelText.text);
            GameHost.Lines("tap UILevelUp.ButtonAct_Next");
            // A discovedBluePrint of 2 shows as grade A on the discovery screen.
            BattleReport.discovedBluePrint = 2;
            Assert.Contains("BLUEPRINT DISCOVERED", GameHost.Lines("open MenuDiscoverBPrint", "screen"));
            Assert.Equal("A", Slot<UIDiscoverBPrint>(_ => true).bprintGradeText.text);
            GameHost.Lines("tap UIDiscoverBPrint.ButtonAct_Next");
            Assert.Contains("NEW MINE DISCOVERED", GameHost.Lines("open MenuDiscoverMine", "screen"));
            GameHost.Lines("tap UIDiscoverMine.ButtonAct_Next");
            Assert.Equal(new[] { "CONTINUE", "CONTINUE", "CONTINUE" }, PlayMakerFSM.SentEvents.ToArray());
        }

        /// <summary>
        /// The four tech lines are set to their max levels, and the fifth is left one level short.
        /// Its one-second LevelUpTech timer raises it to max during the two-second wait, which
        /// completes the set and unlocks the achievement at 100. The score and both service screens
        /// are then recorded in the order they were called.
        /// </summary>
        [Fact]
        public void J32_MaxingEveryTechUnlocksItsAchievementAndScoresAndServiceScreensReachPlayGames()
        {
            GameHost.Boot();
            var techs = new[] { User.techLaser, User.techMissile, User.techPulse, User.techDefense };
            // Tech constants are looked up by index: 0 to 3 for the four techs in this array, and
            // 4 for techSpecial.
            for (int i = 0; i < techs.Length; i++)
                techs[i].currentLevel.Val = TechConst.GetTechConst(i).maxLevel;
            User.techSpecial.currentLevel.Val = TechConst.GetTechConst(4).maxLevel - 1;
            TimerBuildRecord.AddTimer(TechConst.GetTechTimerName(4), 1f, "LevelUpTech");   // as J21's tech screen would
            GameHost.Lines("wait 2");
            Assert.Equal(100.0, StandInSocial.Achievements["YOUR_ACHIEVEMENT_ID"]);

            GameHost.Lines("tap GameServiceManager.ReportScore 1234 YOUR_LEADERBOARD_ID_TOTALPOWER",
                "tap GameServiceManager.ShowAchievementsUI", "tap GameServiceManager.ShowLeaderboardUI");
            Assert.Equal(new[] { new System.Collections.Generic.KeyValuePair<string, long>("YOUR_LEADERBOARD_ID_TOTALPOWER", 1234) }, StandInSocial.Scores);
            Assert.Equal(new[] { "achievements", "leaderboards" }, StandInSocial.ShownUI);
        }
    }
}
