// Stand-in for GooglePlayGames.PlayGamesAchievement (Google Play Games plug-in): an achievement as
// LoadAchievements answers it (see StandInSocial).
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    internal class PlayGamesAchievement : IAchievement
    {
        internal PlayGamesAchievement(string id, bool completed)
        {
            this.id = id;
            this.completed = completed;
        }

        public string id { get; set; }
        public bool completed { get; }
    }
}
