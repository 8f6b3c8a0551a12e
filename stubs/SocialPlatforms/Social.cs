// Stand-in for UnityEngine.Social (Unity's Social API): forwards to the active platform, which the
// game sets to Google Play Games (PlayGamesPlatform.Activate). With no platform active there is no
// service: callbacks answer false or empty, and localUser is null. StandIn.Engine.Reset clears Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static Social()
        {
            StandIn.Engine.OnReset += () => Active = null;
        }

        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get { return Active != null ? Active.localUser : null; }
        }

        public static void ShowLeaderboardUI()
        {
            if (Active != null) Active.ShowLeaderboardUI();
        }

        public static void ShowAchievementsUI()
        {
            if (Active != null) Active.ShowAchievementsUI();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active != null) Active.ReportProgress(achievementID, progress, callback);
            else if (callback != null) callback(false);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback);
            else if (callback != null) callback(false);
        }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            if (Active != null) Active.LoadUsers(userIDs, callback);
            else if (callback != null) callback(new IUserProfile[0]);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (Active != null) Active.LoadAchievements(callback);
            else if (callback != null) callback(new IAchievement[0]);
        }
    }
}
