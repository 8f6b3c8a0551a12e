using System;
using System.Collections.Generic;
using System.IO;
using Host;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Boots the game through the host's own code into a fresh data folder, starts it from the
    /// title, and drives it with the host's typed lines.</summary>
    public static class GameHost
    {
        /// <summary>Every run begins at the title: the start button turns on, a tap signs in and loads the main scene.</summary>
        public static readonly string[] TitleStart = { "wait 1", "tap LoadSceneUI.ButtonAct_Start", "wait 1" };

        public static string Boot(string dataPath = null, bool start = true)
        {
            dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Engine.LogToConsole = false;
            StaticState.Restore();
            Player.Boot(dataPath);
            if (start) Lines(TitleStart);
            return dataPath;
        }

        /// <summary>Runs typed lines; returns what they printed, which holds no `error:` or `unknown line`.</summary>
        public static string Lines(params string[] lines)
        {
            var output = new StringWriter();
            foreach (var line in lines) Player.Execute(line, output);
            Assert.DoesNotContain("error:", output.ToString());
            Assert.DoesNotContain("unknown line", output.ToString());
            return output.ToString();
        }
    }
}
