/*
 * Posts a rating for a model, with the model id and the valuation in the two path slots, and
 * expects no response data.
 */
using SimpleJSON;
using Game.Utils.Http;

namespace Game.Api.Models
{
    public class RateModelCommand : CommandVoid
    {
        private string modelId;
        private Valuation valuation;

        public RateModelCommand(string modelId, Valuation valuation)
        {
            this.modelId = modelId;
            this.valuation = valuation;
        }

        /// <summary>
        /// FailFast is turned off for this command, as it is for GetUserModelsCommand.
        /// </summary>
        public override bool FailFast
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("/ratings/{0}/{1}", modelId, valuation);
            return HttpRequestFactory.Post(resource, new JSONClass());
        }
    }
}
