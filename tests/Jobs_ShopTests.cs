/*
 * Drives the shop, package and ad-reward screens through GameHost command lines, then checks the
 * user's numbers after each step. Every test starts with GameHost.Boot and then sends open, tap,
 * wait and screen commands. Results are read back from DataClass.Instance.userData or from scene
 * objects found by type. StandInStore.Paid decides whether the store takes payment for a purchase.
 * StoreAnswer reports the id and success that PurchaseHandler gives for a product number. The
 * tests rely on the boot's starting balance of 300 gems and 5000 mineral.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>J26 shop, J27 packages, J28 reward ads and boosts, driven from the booted host.</summary>
    public class Jobs_ShopTests
    {
        /// <summary>
        /// Read on each use, so it always reflects whatever UserData DataClass.Instance holds at
        /// that moment, including after a load replaces it.
        /// </summary>
        static UserData User => DataClass.Instance.userData;

        /// <summary>
        /// Returns only the printed screen text, the same as ending a GameHost command list with
        /// screen.
        /// </summary>
        static string Screen() => GameHost.Lines("screen");

        /// <summary>What the store answers a purchase of product num: (id, success).</summary>
        static Tuple<string, bool> StoreAnswer(int num)
        {
            // The lambda writes answer only when it runs, so answer stays null if BuyItem has not
            // called back before returning; the equality checks below then fail rather than pass.
            Tuple<string, bool> answer = null;
            PurchaseHandler.Instance.BuyItem(num, (id, ok) => answer = Tuple.Create(id, ok));
            return answer;
        }

        // ---- J26 shop ------------------------------------------------------------------------

        [Fact]
        public void J26_BuyingGemsIsNotPaidAndAPaidPurchaseIsRefusedByReceiptValidationSoNoGemIsAdded()
        {
            // The gem page lists the first pack as x100 +100.
            GameHost.Boot();
            Assert.Contains("x100 +100", GameHost.Lines("open MenuCreditGem", "wait 0.3", "screen"));

            // With StandInStore.Paid unset, the store does not take payment, so tapping the first
            // gem pack leaves the count at the starting 300.
            GameHost.Lines("tap UICredit.ButtonAct_Gem 0", "wait 0.3");
            Assert.Equal(300, User.gem.Val);
            Assert.Equal(Tuple.Create("gem01", false), StoreAnswer(0));  // OnPurchaseFailed: not paid

            // From here the store takes payment, yet the count stays 300 and firstInApp is not set
            // to 1, so a paid purchase that is refused grants nothing.
            StandInStore.Paid = true;
            GameHost.Lines("tap UICredit.ButtonAct_Gem 0", "wait 0.3");
            Assert.Equal(300, User.gem.Val);
            Assert.NotEqual(1, User.GetFlag("firstInApp"));
            Assert.Contains("x100 +100", Screen());
            // Paid, so ProcessPurchase ran: CrossPlatformValidator refused the receipt, a failure.
            Assert.Equal(Tuple.Create("goldConsumable1", false), StoreAnswer(0));
        }

        /// <summary>
        /// Worked numbers: mineral starts at 5000 with a capacity of 10000 and each first-pack
        /// trade costs 100 gems. One mineral trade takes gems from 300 to 200 and mineral to 8000.
        /// One gas trade then takes gems to 100.
        /// </summary>
        [Fact]
        public void J26_GemsTradeForMineralAndGasAndTooFewGemsOpenTheNotEnoughDialogueThatLeadsToTheShop()
        {
            GameHost.Boot();
            GameHost.Lines("open MenuCreditMineral", "wait 0.3");
            var page = UnityEngine.Object.FindObjectOfType<UICredit>();
            Assert.True(page.mineralBtn[0].interactable);   // 5000 + 3000 fits the 10000 capacity
            Assert.False(page.mineralBtn[1].interactable);  // 5000 + 9000 does not

            // The first tap only asks; select 1 declines and leaves 300 gems, and select 0 on the
            // next ask completes the trade.
            Assert.Contains("Buy mineral with gems?", GameHost.Lines("tap UICredit.ButtonAct_Mineral 0", "wait 0.3", "screen"));
            GameHost.Lines("tap MenuDialogue.ButtonActSelect 1", "wait 0.3");
            Assert.Equal(300, User.gem.Val);
            GameHost.Lines("tap UICredit.ButtonAct_Mineral 0", "tap MenuDialogue.ButtonActSelect 0", "wait 0.3");
            Assert.Equal(200, User.gem.Val);
            Assert.Equal(8000, User.mineral.Val);

            GameHost.Lines("open MenuCreditGas", "tap UICredit.ButtonAct_Gas 0", "tap MenuDialogue.ButtonActSelect 0", "wait 0.3");
            Assert.Equal(100, User.gem.Val);
            Assert.Equal(3500, User.gas.Val);

            // 3500 + 4500 is over the 5000 gas capacity: that pack's button is off.
            Assert.Contains("no button: UICredit.ButtonAct_Gas", GameHost.Lines("tap UICredit.ButtonAct_Gas 1"));
            // 99 is one gem short of the 100 the first gas pack costs, so accepting opens the
            // not-enough dialogue and changes neither gems nor gas.
            User.gem.Val = 99;
            string screen = GameHost.Lines("tap UICredit.ButtonAct_Gas 0", "tap MenuDialogue.ButtonActSelect 0", "wait 0.3", "screen");
            Assert.Equal(99, User.gem.Val);
            Assert.Equal(3500, User.gas.Val);
            Assert.Contains("NOT ENOUGH GEMS. GO TO THE SHOP?", screen);
            // Set to a non-zero tab first, so the next check proves that accepting the dialogue
            // reset the tab to 0 and sent the CREDIT event.
            UICreditTab.currentTabNum = 2;
            GameHost.Lines("tap MenuDialogue.ButtonActSelect 0", "wait 0.3");
            Assert.Equal(0, UICreditTab.currentTabNum);
            Assert.Equal("CREDIT", PlayMakerFSM.SentEvents.Last());
        }

        // ---- J27 packages --------------------------------------------------------------------

        [Fact]
        public void J27_NoPackageIsGrantedUnpaidNorPaidSinceReceiptValidationRefusesEveryPurchase()
        {
            GameHost.Boot();
            // Below level 10 a pack shows LOCKED, not BUY.
            Assert.Contains("no button: UIPackageMinePack.ButtonAct_PurchaseItem",
                GameHost.Lines("open MenuPackage", "wait 0.3", "tap UIPackageMinePack.ButtonAct_PurchaseItem"));
            // Level 10 is where the BUY buttons appear; the menu is closed and reopened so it is
            // drawn again at the new level.
            User.playerLevel.Level = 10;
            GameHost.Lines("tap MenuProvider.CloseMenu MenuPackage", "wait 0.3", "open MenuPackage", "wait 0.3");
            // Both passes, unpaid and paid, must end with 300 gems, no pack flag above 0 and no
            // package reward dialogue open.
            foreach (bool paid in new[] { false, true })
            {
                StandInStore.Paid = paid;
                foreach (string pack in new[] { "UIPackageShipPack", "UIPackageCrewPack", "UIPackageMinePack", "UIPackageGrowth" })
                    GameHost.Lines("tap " + pack + ".ButtonAct_PurchaseItem", "tap MenuDialogue.ButtonActSelect 0", "wait 0.3");
                Assert.Equal(300, User.gem.Val);
                foreach (string flag in new[] { "shipPack", "crewPack", "minePack", "growthPack" })
                    Assert.True(User.GetFlag(flag) <= 0, flag);
                Assert.Null(UnityEngine.Object.FindObjectOfType<MenuDialogueGetPackage>());
            }
            Assert.Equal(Tuple.Create("nonconsumable3", false), StoreAnswer(8));  // ProcessPurchase's refusal
        }

        [Fact]
        public void J27_ARefusedPaidPackKeepsItsReceiptSoTheNextReceiptSyncMarksItOwnedAndGetDeliversTheChainedRewards()
        {
            GameHost.Boot();
            User.playerLevel.Level = 10;   // the pack's BUY shows from level 10
            GameHost.Lines("open MenuPackage", "wait 0.3");
            StandInStore.Paid = true;
            foreach (string pack in new[] { "UIPackageMinePack", "UIPackageCrewPack", "UIPackageShipPack" })
                GameHost.Lines("tap " + pack + ".ButtonAct_PurchaseItem", "tap MenuDialogue.ButtonActSelect 0", "wait 0.3");
            // Each paid purchase was refused, so the flags stay at 0 or below until the receipt
            // sync below sets each one to 1.
            Assert.True(User.GetFlag("minePack") <= 0);

            GameHost.Lines("tap PurchaseHandler.CheckNonConsumable");  // as a cloud load runs it
            foreach (string flag in new[] { "minePack", "crewPack", "shipPack" })
                Assert.Equal(1, User.GetFlag(flag));
            GameHost.Lines("tap MenuProvider.CloseMenu MenuPackage", "wait 0.3", "open MenuPackage", "wait 0.3");   // now they show GET
            // Mine counts are taken before GET so the +2 for each mine type can be checked
            // afterwards.
            int mineral = User.mineralMineData.mineNum.Val, gas = User.gasMineData.mineNum.Val;
            string screen = GameHost.Lines("tap UIPackageMinePack.ButtonAct_Get", "wait 0.3", "screen");
            // GET on the mine pack adds 500 gems, taking 300 to 800, and the screen shows it as x
            // 500.
            Assert.Equal(800, User.gem.Val);
            Assert.Contains("x 500", screen);
            GameHost.Lines("tap MenuDialogueGetPackage.ButtonActSelect 0", "wait 0.3");
            Assert.Equal(mineral + 2, User.mineralMineData.mineNum.Val);
            Assert.Equal(gas + 2, User.gasMineData.mineNum.Val);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MenuDialoguePackageMine>());
            GameHost.Lines("tap MenuDialoguePackageMine.ButtonActSelect 0", "wait 0.3");
            // Confirming the mine dialogue moves the flag from 1 to 2, which is why a second GET
            // adds no gems.
            Assert.Equal(2, User.GetFlag("minePack"));
            GameHost.Lines("tap UIPackageMinePack.ButtonAct_Get", "wait 0.3");  // flag 2: nothing more
            Assert.Equal(800, User.gem.Val);

            // The crew pack: an A-grade and then an S-grade crew member, each picked and confirmed.
            int crews = User.crewList.Count;
            GameHost.Lines("tap UIPackageCrewPack.ButtonAct_Get", "wait 0.3", "tap MenuDialogueGetPackage.ButtonActSelect 0", "wait 0.3");
            Assert.Contains("(0/1)</color>\nCREW 01\nA\nCREW 02", Screen());   // one A-grade pick among the seven
            GameHost.Lines("tap MenuDialogueSelectCrew.ButtonAct_SelectCrew 0", "tap MenuDialogueSelectCrew.ButtonAct_Confirm", "wait 0.3",
                "tap MenuDialogueSelectCrew.ButtonAct_SelectCrew 6", "tap MenuDialogueSelectCrew.ButtonAct_Confirm", "wait 0.3");
            // Picks 0 and 6 are the first and seventh crew cards and arrive as crew-01 and
            // crew-07, in that order, after the earlier crew.
            Assert.Equal(new[] { "crew-01", "crew-07" }, User.crewList.Skip(crews).Select(c => c.crewId));
            // The ship pack: an S-grade blueprint, then one of three ships.
            int ships = User.shipList.Count;
            // The blueprint dialogue comes first; slot #2 of the ship choice, once confirmed,
            // becomes s-missile-01 by the end of the 2 second wait.
            GameHost.Lines("tap UIPackageShipPack.ButtonAct_Get", "wait 0.3", "tap MenuDialogueGetPackage.ButtonActSelect 0", "wait 0.3",
                "tap MenuDialoguePackageBPrint.ButtonActSelect 0", "wait 0.3",
                "tap MenueDlgSelectShipSlot#2.ButtonAct_Select", "tap MenuDialogueSelectShip.ButtonAct_Confirm", "wait 2");
            Assert.Equal(new[] { "s-missile-01" }, User.shipList.Skip(ships).Select(s => s.shipId));
            // Together the crew and ship packs add 1000 gems to the 800.
            Assert.Equal(1800, User.gem.Val);

            // Saved (a reload would sync the flags again from the stand-in store, which keeps no receipt across runs).
            var saved = (UserData)DCFileManager.readFileData(DCFileManager.userID + "userData").FileBody;
            // These checks read the deserialized file body, so they show that the flags and the
            // added crew and ship were written to disk, not only changed in memory.
            Assert.Equal(2, saved.GetFlag("crewPack"));
            Assert.Equal(2, saved.GetFlag("shipPack"));
            Assert.Equal(crews + 2, saved.crewList.Count);
            Assert.Equal(ships + 1, saved.shipList.Count);
        }

        [Fact]
        public void J27_GrowthRewardsOpenByLevelTierAndAClaimedTierShowsDone()
        {
            GameHost.Boot();
            User.playerLevel.Level = 9;  // zero-based: level 10
            // Not bought: every tier shows LOCKED.
            Assert.Contains("no button: UIPackageGrowth.ButtonAct_GetReward",
                GameHost.Lines("open MenuPackage", "wait 0.3", "tap UIPackageGrowth.ButtonAct_GetReward 5"));
            // Buying and syncing receipts in one command list sets growthPack to 1, the same route
            // the previous test takes.
            StandInStore.Paid = true;
            GameHost.Lines("tap UIPackageGrowth.ButtonAct_PurchaseItem", "tap MenuDialogue.ButtonActSelect 0", "tap PurchaseHandler.CheckNonConsumable");
            Assert.Equal(1, User.GetFlag("growthPack"));
            string screen = GameHost.Lines("tap MenuProvider.CloseMenu MenuPackage", "wait 0.3", "open MenuPackage", "wait 0.3", "screen");
            Assert.Contains("LV5 GET", screen);
            Assert.Contains("LV10 GET", screen);
            Assert.Contains("LV15 LOCKED", screen);

            // The level-5 tier grants blueprints and sets growthRewardGet5 to 1; once its dialogue
            // closes, the tier shows DONE and its button is gone.
            GameHost.Lines("tap UIPackageGrowth.ButtonAct_GetReward 5", "wait 0.3");
            Assert.Equal(2, User.bluePrintA.Val);
            Assert.Equal(1, User.GetFlag("growthRewardGet5"));
            Assert.Contains("LV5 DONE", GameHost.Lines("tap MenuDialoguePackageBPrint.ButtonActSelect 0", "screen"));
            Assert.Contains("no button", GameHost.Lines("tap UIPackageGrowth.ButtonAct_GetReward 5"));
            int mineral = User.mineralMineData.mineNum.Val;
            // Level 10 is reached, so the level-10 tier also pays, here one mineral mine along
            // with its mine dialogue.
            GameHost.Lines("tap UIPackageGrowth.ButtonAct_GetReward 10", "wait 0.3");
            Assert.Equal(mineral + 1, User.mineralMineData.mineNum.Val);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MenuDialoguePackageMine>());
        }

        // ---- J28 reward ads and boosts -------------------------------------------------------

        [Fact]
        public void J28_TheStartRequestsTheAdsAndNoAdIsShownTwiceWithinThirtyMinutes()
        {
            GameHost.Boot();   // the root FSM's PMCallRequestAds requested them
            // Two taps 0.1 seconds apart: only the first pays, giving 50 gems and one counted
            // view, for 350 gems and a count of 1.
            Assert.Contains("Gem + 50", GameHost.Lines("open MenuRewardAdsGem", "tap UIRewardAdsGem.ButtonAct_RewardAds", "wait 0.1",
                "tap UIRewardAdsGem.ButtonAct_RewardAds", "wait 0.1", "screen"));
            Assert.Equal(350, User.gem.Val);
            Assert.Equal(1, User.adRewardsViewCount.Val);

            // lastFreeGemTime holds an OLE Automation date, counted in days as a double. Moving it
            // 31 minutes back passes the 30-minute wait, so the next ad pays 50 more, from 350 to
            // 400.
            User.lastFreeGemTime = DateTime.Now.AddMinutes(-31).ToOADate();
            GameHost.Lines("tap UIRewardAdsGem.ButtonAct_RewardAds", "wait 0.1");
            Assert.Equal(400, User.gem.Val);
        }

        [Fact]
        public void J28_AnAdBoostStartsAfterFiveAdViewsOneAtATimeForTwelveHoursAndRaisesItsStat()
        {
            GameHost.Boot();
            User.adRewardsViewCount.Val = 4;  // four ads seen earlier
            GameHost.Lines("open MenuAdBoost", "wait 0.1");
            var slots = UnityEngine.Object.FindObjectOfType<UIAdBoostDlg>().slots;
            AdBoostSlot atk = slots.Single(s => s.boostId == "adRewardBoostAtk"), def = slots.Single(s => s.boostId == "adRewardBoostDef");
            // With 4 views the start button is off, and calling the handler directly still starts
            // no timer.
            Assert.False(atk.activeBtn.interactable);
            atk.ButtonAct_StartBoost();  // as its button would call it
            Assert.Null(TimerBuildRecord.GetTimerRecord("adRewardBoostAtk"));
            Assert.Equal(0.1f, DataClass.Instance.GetAtkBoost(), 3);   // the start's day boost alone

            // One more ad brings the count to 5 of 5, which turns the attack button on.
            Assert.Contains("5/5", GameHost.Lines("open MenuRewardAdsGem", "tap UIRewardAdsGem.ButtonAct_RewardAds", "wait 0.1", "screen"));
            Assert.True(atk.activeBtn.interactable);
            atk.ButtonAct_StartBoost();
            GameHost.Lines("wait 0.1");
            // Starting spends the views back to 0 and runs a 43200-second timer, which is 12
            // hours. The ad boost adds 0.2 on top of the 0.1 day boost.
            Assert.Equal(0, User.adRewardsViewCount.Val);
            Assert.Equal(43200f, TimerBuildRecord.GetTimerRecord("adRewardBoostAtk")._buildDurarion);
            Assert.Equal(0.1f + 0.2f, DataClass.Instance.GetAtkBoost(), 3);

            // The views are refilled so that only the running attack boost can be what keeps the
            // defence boost from starting.
            User.adRewardsViewCount.Val = 5;
            def.ButtonAct_StartBoost();  // another boost is running
            Assert.Null(TimerBuildRecord.GetTimerRecord("adRewardBoostDef"));

        }

        [Fact]
        public void J28_TheDayCheckStartsTheFourDayBoostsOnceADayAndTheyAddToTheAdBoosts()
        {
            GameHost.Boot();  // the root FSM's day-check state (PMDayAttCheck) has run
            var data = DataClass.Instance;
            Assert.Equal(0.1f, data.GetAtkBoost(), 3);
            Assert.Equal(0.1f, data.GetDefBoost(), 3);
            Assert.Equal(0.2f, data.GetExpBoost(), 3);
            Assert.Equal(0.2f, data.GetMineBoost(), 3);
            // The mine day boost's start time is kept to show that a second check on the same day
            // leaves it as it was.
            double started = TimerBuildRecord.GetTimerRecord("dayBoostMine")._buildStartTime;

            GameHost.Lines("wait 1");
            new PMDayAttCheck().OnEnter();  // the same day: nothing restarts
            Assert.Equal(started, TimerBuildRecord.GetTimerRecord("dayBoostMine")._buildStartTime);

            User.adRewardsViewCount.Val = 5;
            GameHost.Lines("open MenuAdBoost", "wait 0.1");
            UnityEngine.Object.FindObjectOfType<UIAdBoostDlg>().slots.Single(s => s.boostId == "adRewardBoostMine").ButtonAct_StartBoost();
            // 0.2 from the day boost plus 0.5 from the ad mine boost gives 0.7.
            Assert.Equal(0.7f, data.GetMineBoost(), 3);
            Assert.Contains(";A720", data.MakeMineOptionString());  // the mine pays boosted minutes
            Assert.Contains(";D1440", data.MakeMineOptionString());
        }
    }
}
