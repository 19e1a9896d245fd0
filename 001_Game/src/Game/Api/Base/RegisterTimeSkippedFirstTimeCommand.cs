/*
 * Sends a PUT of an empty JSON object to the user's state/time-skipped path, with FailFast
 * overridden to false. Unlike the model-removed and model-replaced commands, it overrides nothing
 * else.
 */
using Game.Data.Player.Base;
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class RegisterTimeSkippedFirstTimeCommand : CommandVoid
    {
        public RegisterTimeSkippedFirstTimeCommand()
        {
        }

        public override bool FailFast
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/state/time-skipped");
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
