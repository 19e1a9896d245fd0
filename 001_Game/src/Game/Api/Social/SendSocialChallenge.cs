/*
 * Sends a social challenge to a friend and returns the effects granted in reply. The GetEffects
 * override stores the effect list in the same way as in ShareModelCommand.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.UserChallenges;
using Game.Api.Effects;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Social
{
    public class SendSocialChallenge : Command<List<IEffect>>
    {
        private List<IEffect> data;

        private SocialChallenge SocialChallenge { get; set; }

        public SendSocialChallenge(SocialChallenge socialChallenge)
        {
            SocialChallenge = socialChallenge;
        }

        public override IHttpRequest CreateRequest()
        {
            // The body identifies the friend by social id and network id, and the challenged
            // blueprint by its id, version and display name.
            JSONClass body = new JSONClass
            {
                {"socialId", SocialChallenge.SocialFriend.SocialId},
                {"socialNetwork", SocialChallenge.SocialFriend.SocialNetwork.Id},
                {"blueprintId", SocialChallenge.BlueprintId},
                {"blueprintVersion", SocialChallenge.BlueprintVersion},
                {"displayName", SocialChallenge.DisplayName}
            };

            return HttpRequestFactory.Post(GetUrl("users/{userId}/social/challenges"), body);
        }

        protected override List<IEffect> MapResponse(JSONNode response)
        {
            // Returns the list that GetEffects stored, which is null if GetEffects has not run for
            // this command.
            return data;
        }

        protected override IEnumerable<IEffect> GetEffects(JSONNode response)
        {
            IEnumerable<IEffect> effects = base.GetEffects(response);
            data = effects.ToList();
            return effects;
        }
    }
}
