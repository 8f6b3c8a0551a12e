/*
 * Checks cloud save and load, the server sync and PvP opponents, options and language, the back
 * key, exit and pausing, with each test starting from GameHost.Boot. Boot returns the data folder,
 * and passing it to a later Boot restarts on the same saved files, which is how the tests show
 * that a change was written. Commands go through GameHost.Lines. Results come from
 * DataClass.Instance.userData, SettingData.Instance, PlayMakerFSM.SentEvents and
 * Engine.QuitRequested. Count matches whole trimmed screen lines, so a symbol counts only when it
 * stands alone on its line.
 */
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi.SavedGame;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Cloud save and load (J2), server sync and PvP opponents (J3), options and language
    /// (J4), the back key, exit and pause (J5), driven from the booted host.</summary>
    public class Jobs_SystemTests
    {
        static UserData User => DataClass.Instance.userData;

        static int Count(string screen, string text) => screen.Split('\n').Count(l => l.Trim() == text);

        [Fact]
        public void J2_ACloudSaveLoadedBackReplacesThePlayersDataRunsDataInitSavesAndResetsTheGame()
        {
            string data = GameHost.Boot();
            User.gem.Val = 777;
            var ship = new StarShipData(ConstData<StarShipConst>.dict["s-laser-01"], 0);
            User.shipList.Add(ship);
            Assert.Contains("Saved to the cloud", GameHost.Lines("tap GameServiceManager.CloudSave", "screen"));
            // Exactly one .bytes file in the save folder is the cloud copy the load reads back.
            Assert.Single(Directory.GetFiles(StandInSavedGameClient.Folder, "*.bytes"));

            // StarShipData.dict is cleared along with shipList, so the load must rebuild the
            // lookup by shipUId and not only the list.
            User.gem.Val = 5;
            User.shipList.Clear();
            StarShipData.dict.Clear();
            Assert.Contains("Cloud data loaded", GameHost.Lines("tap GameServiceManager.CloudLoad", "screen"));
            Assert.Equal(777, User.gem.Val);
            Assert.True(StarShipData.dict.ContainsKey(ship.shipUId));
            Assert.Contains("RESET_GAME", PlayMakerFSM.SentEvents);

            // After a 1.5 second wait, booting again on the same folder must still show 777, so
            // the loaded data was also saved locally.
            GameHost.Lines("wait 1.5");
            GameHost.Boot(data);
            Assert.Equal(777, User.gem.Val);
        }

        [Fact]
        public void J2_WithNoCloudSaveOrAnUnreadableOneTheLoadLeavesThePlayersDataAlone()
        {
            GameHost.Boot();
            User.gem.Val = 42;
            Assert.Contains("No cloud save found", GameHost.Lines("tap GameServiceManager.CloudLoad", "screen"));

            // Three arbitrary bytes make a save that cannot be read: the load reports failure,
            // keeps 42 gems and sends no RESET_GAME.
            Directory.CreateDirectory(StandInSavedGameClient.Folder);
            File.WriteAllBytes(Path.Combine(StandInSavedGameClient.Folder, "broken.bytes"), new byte[] { 1, 2, 3 });
            Assert.Contains("Could not load cloud data", GameHost.Lines("tap GameServiceManager.CloudLoad", "screen"));
            Assert.Equal(42, User.gem.Val);
            Assert.DoesNotContain("RESET_GAME", PlayMakerFSM.SentEvents);
        }

        [Fact]
        public void J3_TheSignedInPlayerKeepsTheNumberTheServerGivesOnlyWhenItAnswersAndGetsThirtyPvPOpponentsOfTheirLevel()
        {
            string data = GameHost.Boot();
            string store = Path.Combine(data, "firebaseDB");
            File.WriteAllText(store, "");   // the database cannot be written: it answers failure
            GameHost.Lines("tap GameServiceManager.SignIn", "tap FsmMain.SaveDataInFirebase");
            // serverID stays 0 while the write fails; once the blocking file is deleted, the next
            // sync sets it to 1.
            Assert.Equal(0, User.serverID);

            File.Delete(store);
            GameHost.Lines("tap FsmMain.SaveDataInFirebase");
            Assert.Equal(1, User.serverID);

            // FakeUserData fills virtualPlayers with 30 opponents, each at the player's level of
            // 6.
            User.playerLevel.Level = 6;
            GameHost.Lines("tap FsmMain.FakeUserData");
            Assert.Equal(30, FirebaseDBManager.Instance.virtualPlayers.Count);
            Assert.All(FirebaseDBManager.Instance.virtualPlayers, p => Assert.Equal(6, p.level));
        }

        [Fact]
        public void J4_OptionsAndLanguageChangeWhatTheScreenShowsAndARestartKeepsThem()
        {
            string data = GameHost.Boot();
            string before = GameHost.Lines("tap MenuProvider.OverlapMenu MenuOption", "screen");
            Assert.Contains("OPTIONS", before);
            Assert.Contains("ENGLISH", before);
            // The sliders are sent 0.6 and 0.3 but are read back below as 0.5 and 0.25. The
            // language picker switches every label to Korean.
            string screen = GameHost.Lines(
                "tap UIOption.ButtonAct_ControlType 2", "tap UIOption.Slider_Volume 0.6", "tap UIOption.Slider_Effect 0.3",
                "tap UIOption.PointUp_slider", "tap UIOption.ButtonAct_Language", "tap UILanSelect.ButtonAct_Select korean", "screen");
            Assert.Equal(2, SettingData.Instance.controlType);
            Assert.Equal(0.5f, SettingData.Instance.musicVolume);
            Assert.Equal(0.25f, SettingData.Instance.effectVolume);
            Assert.Equal("korean", Localization.language);
            Assert.Contains("옵션", screen);
            Assert.Contains("한국어", screen);
            Assert.Contains("CONTROL: TOUCH", screen);
            Assert.DoesNotContain("CONTROL: BOTH", screen);
            Assert.Equal(2, Count(screen, "♪"));
            Assert.Equal(1, Count(screen, "♦"));

            // Rebooting on the same folder must keep korean and produce exactly the same options
            // screen text.
            GameHost.Boot(data);
            Assert.Equal("korean", SettingData.Instance.language);
            Assert.Equal(screen, GameHost.Lines("tap MenuProvider.OverlapMenu MenuOption", "screen"));
        }

        [Fact]
        public void J4_ResetGameTakesThePlayerBackToTheSeedSavesItAndResetsTheGame()
        {
            string data = GameHost.Boot();
            User.gem.Val = 9999;
            User.shipList.Add(new StarShipData(ConstData<StarShipConst>.dict["s-laser-01"], 0));
            // Reset returns to the seed: 300 gems, no ships and an empty ship dictionary, then
            // RESET_GAME. After the wait, a reboot shows that this state was saved.
            GameHost.Lines("tap MenuProvider.OverlapMenu MenuOption", "tap UIOption.ButtonAct_ResetGame");
            Assert.Equal(300, User.gem.Val);
            Assert.Empty(User.shipList);
            Assert.Empty(StarShipData.dict);
            Assert.Contains("RESET_GAME", PlayMakerFSM.SentEvents);

            GameHost.Lines("wait 1.5");
            GameHost.Boot(data);
            Assert.Equal(300, User.gem.Val);
            Assert.Empty(User.shipList);
        }

        [Fact]
        public void J5_TheBackKeyOnTheMainScreenAsksToExitAndExitQuitsTheApp()
        {
            GameHost.Boot();
            string screen = GameHost.Lines("open MenuSide", "key Escape", "screen");
            Assert.Contains("EXIT THE GAME?", screen);
            // Select 0 accepts: LOADING shows and the dialogue goes away, and the quit request is
            // checked only after a further 0.2 second wait.
            Assert.Contains("LOADING", GameHost.Lines("tap MenuDialogue.ButtonActSelect 0", "screen"));
            Assert.DoesNotContain("EXIT THE GAME?", GameHost.Lines("screen"));
            GameHost.Lines("wait 0.2");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void J5_TheBackKeyActsByTheTopMenusTagAndThePauseDialogueLeavesOrResumes()
        {
            GameHost.Boot();
            // UIBase opens the exit dialogue; on it (UIInstance) the key is the dismiss choice, as NO,
            // which lets the key open it again.
            Assert.Contains("EXIT THE GAME?", GameHost.Lines("open MenuSide", "key Escape", "screen"));
            Assert.DoesNotContain("EXIT THE GAME?", GameHost.Lines("key Escape", "wait 0.2", "screen"));
            Assert.Contains("EXIT THE GAME?", GameHost.Lines("key Escape", "screen"));
            // Select 1 declines: exitMenuIsPop returns to false and no quit is requested.
            GameHost.Lines("tap MenuDialogue.ButtonActSelect 1", "wait 0.2");
            Assert.False(GameControl.Instance.exitMenuIsPop);
            Assert.False(Engine.QuitRequested);

            // UIOverlap peels the options; UIDontBack hands the key to the menu's BackEvent.
            GameHost.Lines("tap MenuProvider.OverlapMenu MenuOption", "tap UIOption.ButtonAct_Language", "key Escape");
            // Escape closed only the language picker: the options stay open and the language is
            // still english.
            Assert.Contains("OPTIONS", GameHost.Lines("screen"));
            Assert.Equal("english", SettingData.Instance.language);
            Assert.DoesNotContain("OPTIONS", GameHost.Lines("key Escape", "screen"));

            // The pause UI: its button or the back key asks to return to the title.
            GameHost.Lines("open MenuInGamePause", "key Escape");
            Assert.Contains("RETURN TO THE TITLE SCREEN?", GameHost.Lines("screen"));
            // Declining sends no EXITGAME; the pause button then asks again, and accepting sends
            // it and closes the question.
            GameHost.Lines("tap MenuDialogue.ButtonActSelect 1", "wait 0.2");
            Assert.DoesNotContain("EXITGAME", PlayMakerFSM.SentEvents);
            GameHost.Lines("tap UIInGamePause.ButtonAct_Pause", "tap MenuDialogue.ButtonActSelect 0");
            Assert.Contains("EXITGAME", PlayMakerFSM.SentEvents);
            Assert.DoesNotContain("RETURN TO THE TITLE SCREEN?", GameHost.Lines("screen"));
        }

        [Fact]
        public void J5_PausesNestAndTheExitStillQuitsWhileTheGameIsPaused()
        {
            GameHost.Boot();
            // Pauses nest: two pauses need two resumes before 0.5 comes back. The unmatched third
            // resume is not counted, since a later single pause and resume still end at 0.5.
            Time.timeScale = 0.5f;
            GameControl.PauseGame();
            GameControl.PauseGame();
            GameControl.ResumeGame();
            Assert.Equal(0f, Time.timeScale);
            GameControl.ResumeGame();
            Assert.Equal(0.5f, Time.timeScale);
            GameControl.ResumeGame();
            GameControl.PauseGame();
            GameControl.ResumeGame();
            Assert.Equal(0.5f, Time.timeScale);

            // While paused, accepting the exit still sets QuitRequested.
            GameControl.PauseGame();
            GameHost.Lines("open MenuSide", "key Escape", "tap MenuDialogue.ButtonActSelect 0", "wait 0.2");
            Assert.True(Engine.QuitRequested);
        }
    }
}
