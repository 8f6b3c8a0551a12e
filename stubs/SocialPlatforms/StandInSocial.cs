// Part of the stand-in for Unity's Social API and Google Play Games (no such type in either): what
// the game reported to the game service, kept in memory so that a test can read it. The platform
// stand-in (GooglePlayGames.PlayGamesPlatform) writes here and reads achievements back from here.
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public static class StandInSocial
    {
        /// <summary>Achievement id -> the highest progress reported (ReportProgress; 100 = unlocked).</summary>
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        /// <summary>Achievement id -> the steps added by IncrementAchievement, in total.</summary>
        public static readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();

        /// <summary>Every ReportScore, in order: leaderboard id and score.</summary>
        public static readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();

        /// <summary>Every service screen the game opened, in order: "achievements", "leaderboards",
        /// or "leaderboard:ID".</summary>
        public static readonly List<string> ShownUI = new List<string>();

        static StandInSocial()
        {
            StandIn.Engine.OnReset += Clear;
        }

        /// <summary>Forgets everything reported (StandIn.Engine.Reset does it too).</summary>
        public static void Clear()
        {
            Achievements.Clear();
            AchievementSteps.Clear();
            Scores.Clear();
            ShownUI.Clear();
        }
    }
}
