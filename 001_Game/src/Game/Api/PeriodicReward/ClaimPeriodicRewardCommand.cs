/*
 * Claims the periodic reward and returns it as the next claim time plus the list of effects read
 * from the reply.
 */
using Game.Api.Effects;
using Game.PeriodicReward.Domain;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;
using System.Linq;

namespace Game.Api.PeriodicReward
{
    public class ClaimPeriodicRewardCommand : Command<Game.PeriodicReward.Domain.PeriodicReward>
    {
        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/claim-periodic-reward");
            return HttpRequestFactory.Put(resource, new JSONClass());
        }

        protected override Game.PeriodicReward.Domain.PeriodicReward MapResponse(JSONNode response)
        {
            // next_claim_date is read as a long and converted by TimeHelper.GetDateTime, and the
            // effects come from the inherited GetEffects.
            var nextClaimTime = TimeHelper.GetDateTime(response["next_claim_date"].AsLong);
            return new Game.PeriodicReward.Domain.PeriodicReward(nextClaimTime, GetEffects(response).ToList());
        }
    }
}
