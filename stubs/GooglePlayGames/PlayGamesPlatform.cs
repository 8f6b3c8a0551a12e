// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plug-in), the Social platform
// the game activates. Sign-in succeeds as the local player (PlayGamesLocalUser). Signed in,
// achievements, increments, scores and the service screens are accepted (callback true, at once) and
// recorded in UnityEngine.SocialPlatforms.StandInSocial; signed out, as the plug-in, they fail
// (callback false) and record nothing. Each such call reports one line (StandIn.Engine.Reports).
// Saved games are files (StandInSavedGameClient).
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        static PlayGamesPlatform()
        {
            // A reset world starts signed out, with no platform made.
            StandIn.Engine.OnReset += () => instance = null;
        }

        internal bool authenticated;
        private readonly PlayGamesLocalUser user;
        private readonly StandInSavedGameClient savedGame;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            user = new PlayGamesLocalUser(this);
            savedGame = new StandInSavedGameClient(this);
        }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>The platform; made with the default set-up if the game has not initialised it.</summary>
        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform(new PlayGamesClientConfiguration())); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>Makes this platform the one UnityEngine.Social forwards to.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public ISavedGameClient SavedGame { get { return savedGame; } }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void SignOut()
        {
            authenticated = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!Took(authenticated, "achievement " + achievementID + " " + progress)) { if (callback != null) callback(false); return; }
            double before;
            if (!StandInSocial.Achievements.TryGetValue(achievementID, out before) || progress > before)
                StandInSocial.Achievements[achievementID] = progress;
            if (callback != null) callback(true);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (!Took(authenticated, "achievement " + achievementID + " +" + steps + " steps")) { if (callback != null) callback(false); return; }
            int before;
            StandInSocial.AchievementSteps.TryGetValue(achievementID, out before);
            StandInSocial.AchievementSteps[achievementID] = before + steps;
            if (callback != null) callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Took(authenticated, "score " + score + " on " + board)) { if (callback != null) callback(false); return; }
            StandInSocial.Scores.Add(new KeyValuePair<string, long>(board, score));
            if (callback != null) callback(true);
        }

        /// <summary>The profiles of the ids known here: only the local player.</summary>
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            IUserProfile[] found = userIDs.Where(id => id == user.id).Select(id => (IUserProfile)user).ToArray();
            if (callback != null) callback(found);
        }

        /// <summary>Every achievement reported so far; completed once its progress reached 100.</summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] all = StandInSocial.Achievements.Keys.Union(StandInSocial.AchievementSteps.Keys)
                .Select(id =>
                {
                    double progress;
                    StandInSocial.Achievements.TryGetValue(id, out progress);
                    return (IAchievement)new PlayGamesAchievement(id, progress >= 100.0);
                })
                .ToArray();
            if (callback != null) callback(all);
        }

        public void ShowAchievementsUI()
        {
            if (Took(authenticated, "show achievements")) StandInSocial.ShownUI.Add("achievements");
        }

        public void ShowLeaderboardUI()
        {
            if (Took(authenticated, "show leaderboards")) StandInSocial.ShownUI.Add("leaderboards");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            if (Took(authenticated, "show leaderboard " + leaderboardId)) StandInSocial.ShownUI.Add("leaderboard:" + leaderboardId);
        }

        /// <summary>Reports what a call took, or that it was refused while signed out; returns whether it was taken.</summary>
        static bool Took(bool taken, string what)
        {
            StandIn.Engine.Reports.Add("play games: " + (taken ? "took " : "refused (signed out) ") + what);
            return taken;
        }
    }
}
