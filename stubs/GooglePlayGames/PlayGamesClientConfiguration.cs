// Stand-in for the Google Play Games plugin (GooglePlayGames.BasicApi): the client configuration,
// which holds nothing here.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
