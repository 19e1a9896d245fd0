/*
 * Sends a PUT of an empty JSON object to the user's state/model-replaced path; no validation,
 * local step or response mapping is overridden.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{

    public class RegisterReplaceModelFirstTimeCommand : CommandVoid
    {
        public RegisterReplaceModelFirstTimeCommand()
        {
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/state/model-replaced");
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }

}
