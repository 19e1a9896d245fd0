/*
 * Sends a PUT of an empty JSON object to the user's state/model-removed path; no validation, local
 * step or response mapping is overridden.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{

    public class RegisterRemoveModelFirstTimeCommand : CommandVoid
    {
        public RegisterRemoveModelFirstTimeCommand()
        {
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/state/model-removed");
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }    

}
