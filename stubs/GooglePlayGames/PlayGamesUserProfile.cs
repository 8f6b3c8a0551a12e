// Stand-in for GooglePlayGames.PlayGamesUserProfile and PlayGamesLocalUser (Google Play Games
// plug-in): the player on this device. There is no Play Games account here, so the player is a
// local one (id "local-player", name "Player", no avatar: AvatarURL is empty); signing in always
// succeeds, at once.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : IUserProfile
    {
        internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
            userName = displayName;
            id = playerId;
            AvatarURL = avatarUrl;
        }

        public string id { get; }
        public string userName { get; }
        public string AvatarURL { get; }
    }

    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        internal const string LocalId = "local-player";

        private readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform) : base("Player", LocalId, string.Empty)
        {
            this.platform = platform;
        }

        public void Authenticate(Action<bool> callback)
        {
            platform.authenticated = true;
            if (callback != null) callback(true);
        }
    }
}
