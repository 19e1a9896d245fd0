/*
 * Claims the share reward for a model and returns the effects the server grants. The GetEffects
 * override stores the effect list and MapResponse hands it back, so the returned list is whatever
 * GetEffects last stored.
 */
using Game.Api.Effects;
using System.Collections.Generic;
using System.Linq;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Models
{
    public class ShareModelCommand : Command<List<IEffect>>
    {
        private readonly string _modelId;
        private List<IEffect> data;

        public ShareModelCommand(string modelId)
        {
            _modelId = modelId;
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/share-reward");
            // A null model id is sent as "personal"; for example, new ShareModelCommand(null)
            // sends {"modelId":"personal"}.
            var body = new JSONClass{{"modelId", _modelId ?? "personal"}};
            return HttpRequestFactory.Put(resource, body);
        }

        protected override List<IEffect> MapResponse(JSONNode response)
        {
            // Until GetEffects has run, data is still null.
            return data;
        }

        protected override Validation Validate()
        {
            // Validation always succeeds for sharing.
            return Validation.Ok;
        }

        protected override IEnumerable<IEffect> GetEffects(JSONNode response)
        {
                var effects = base.GetEffects(response);
                data = effects.ToList();
                return effects;
        }
    }
}
