/*
 * POSTs an empty JSON object to the user's cheats/activateDailyReward path; no validation, local
 * step or request handler is overridden.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Cheats
{
    public class ActivateDailyReward : CommandVoid
    {
        public ActivateDailyReward()
        {
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/cheats/activateDailyReward");
            return HttpRequestFactory.Post(url, new JSONClass());
        }
    }
}
