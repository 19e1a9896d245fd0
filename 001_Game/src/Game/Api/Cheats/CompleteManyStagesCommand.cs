/*
 * Sends a cheat request that completes a given number of stages for the user, as a POST whose JSON
 * body carries that count under "manyStages".
 */
using Game.Settings;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Cheats
{
    public class CompleteManyStagesCommand : CommandVoid
    {
        private int _manyStages;

        public CompleteManyStagesCommand(int manyStages)
        {
            _manyStages = manyStages;
        }

        public override bool WaitForResponse { get { return true; } }


        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/cheats/completeManyStages");
            IHttpRequest request = HttpRequestFactory.Post(url, CreateRequestBody());
            request.Timeout = 60000;
            return request;
        }

        private JSONClass CreateRequestBody()
        {
            JSONClass body = new JSONClass();
            body.Add("manyStages", new JSONData(_manyStages));
            return body;
        }

        protected override Validation Validate()
        {
            // The base Execute runs Validate before building anything, so when the Prod profile
            // check is true no request is sent and the validation callback gets NotAllowed.
            if (EnvironmentUtils.CheckProfiles(Profile.Prod.ToString()))
            {
                return new Validation(RejectCause.NotAllowed);
            }

            return Validation.Ok;
        }
    }
}
