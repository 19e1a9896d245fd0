// Stand-in for the Google Play Games plugin's GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder (GPGS 0.9/0.10 API; SDK stand-in, see README).
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestIdToken()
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
