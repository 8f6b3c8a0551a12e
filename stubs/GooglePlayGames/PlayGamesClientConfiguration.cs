// Stand-in for GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder (Google Play
// Games plug-in): the client set-up the game builds before initialising the platform. Saved games
// are the only option the game sets; the stand-in platform always serves them, so the set-up
// carries nothing.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
