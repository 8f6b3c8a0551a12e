/*
 * Checks tech level-ups on the parts screen through GameHost commands: the mineral charged, the
 * build timer, the level reached when it ends, and which part that level lets the player unlock.
 * MissilePartOffered opens the detail for p-missile-02, reports whether its unlock view sits on
 * tab 0, and closes the detail so later taps start from the list.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Tech level-up (J21) from the tech section of the parts screen.</summary>
    public class Jobs_TechTests
    {
        static UserData User => DataClass.Instance.userData;

        /// <summary>Opens p-missile-02 (it needs missile tech 1) on the parts screen: true when its unlock view offers the unlock.</summary>
        static bool MissilePartOffered()
        {
            GameHost.Lines("tap UIPartBuild.SelectParts p-missile-02");
            bool offered = Object.FindObjectOfType<UIPartUnlock>().stateTab.GetCurrentTab() == 0;
            GameHost.Lines("tap UIPartBuild.ButtonAct_CloseDetail");
            return offered;
        }

        [Fact]
        public void J21_ALevelUpIsChargedRunsItsTimeAndLetsAPartNeedingTheLevelUnlock()
        {
            GameHost.Boot();
            GameHost.Lines("open MenuPartBuild", "wait 0.5", "tap UIPartBuild.SelectParts p-missile-01", "tap UIPartBuild.ButtonAct_UnlockItem");
            Assert.False(MissilePartOffered());
            // Entity #2 is the missile tech. Unlocking p-missile-01 and this level-up together
            // take 140 from 5000 mineral, and the level-up runs a 60 second timer.
            GameHost.Lines("tap UITechEntity#2.ButtonAct_LevelUp");
            Assert.Equal(5000 - 40 - 100, User.mineral.Val);
            Assert.Equal(60f, TimerBuildRecord.GetTimerRecord("TechMissile")._buildDurarion);
            // At 59 seconds the level is still 0; two more seconds pass the 60 second end and it
            // becomes 1.
            GameHost.Lines("wait 59");
            Assert.Equal(0, User.techMissile.currentLevel.Val);
            GameHost.Lines("wait 2");
            Assert.Contains("MISSILE TECH\nLV 1\nBonus +5%\n190\n50\nLEVEL UP", GameHost.Lines("screen"));

            Assert.True(MissilePartOffered());
            GameHost.Lines("tap UIPartBuild.SelectParts p-missile-02", "tap UIPartBuild.ButtonAct_UnlockItem");
            Assert.Contains("p-missile-02", User.unlockedItemList);
        }

        [Fact]
        public void J21_NoLevelUpWhileOneRunsAtMaxLevelOrWithoutTheCost()
        {
            string data = GameHost.Boot();
            // Laser tech at 9 means one level-up reaches 10; while that level-up runs, the button
            // is gone and no mineral is taken.
            User.techLaser.currentLevel.Val = 9;
            GameHost.Lines("open MenuPartBuild", "wait 0.5", "tap UITechEntity#1.ButtonAct_LevelUp");
            int mineral = User.mineral.Val;
            Assert.Contains("no button", GameHost.Lines("tap UITechEntity#1.ButtonAct_LevelUp"));
            Assert.Equal(mineral, User.mineral.Val);

            // Still refused after a reload while it runs.
            GameHost.Lines("wait 2", "quit");
            // Booting again on the same folder restores the running timer, so the button stays off
            // after the reload.
            GameHost.Boot(data);
            Assert.Contains("no button", GameHost.Lines("open MenuPartBuild", "wait 0.5", "tap UITechEntity#1.ButtonAct_LevelUp"));
            Assert.Equal(mineral, User.mineral.Val);
            // Once the rest of the time passes, the level is 10 and no button is offered at that
            // level.
            GameHost.Lines("wait 547");
            Assert.Equal(10, User.techLaser.currentLevel.Val);
            Assert.Contains("no button", GameHost.Lines("tap UITechEntity#1.ButtonAct_LevelUp"));

            // With 99 mineral the missile level-up is refused: the not-enough dialogue opens, the
            // mineral stays 99 and no TechMissile timer starts.
            User.mineral.Val = 99;
            GameHost.Lines("tap UITechEntity#2.ButtonAct_LevelUp", "wait 0.5");
            Assert.Contains("NOT ENOUGH MINERAL. GET MORE?", GameHost.Lines("screen"));
            Assert.Equal(99, User.mineral.Val);
            Assert.Null(TimerBuildRecord.GetTimerRecord("TechMissile"));
        }
    }
}
