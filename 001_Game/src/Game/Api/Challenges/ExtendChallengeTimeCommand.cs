/*
 * Buys extra challenge time. Validate rejects a null extension and a cost that cannot be afforded.
 * PreProcess applies the cost when there is one, and the request POSTs an empty JSON object to
 * challenge/extendTime, so the extension itself is not sent.
 */
using Game.Logic.Gameplay.GameRules;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Challenges
{
    public class ExtendChallengeTimeCommand : CommandVoid
    {

        private TimeExtension extension;
        
        public ExtendChallengeTimeCommand(TimeExtension extension)
        {
            this.extension = extension;
        }

        protected override Validation Validate()
        {
            if (extension == null)
            {
                return new Validation(RejectCause.NotAllowed);
            }
            if (extension.Cost != null && !extension.Cost.CanAfford())
            {
                return new Validation(RejectCause.CantAfford);
            }
            return Validation.Ok;
        }
        
        protected override void PreProcess()
        {
            // A null Cost is accepted and charges nothing, matching the check in Validate.
            if (extension.Cost != null)
            {
                extension.Cost.Apply();
            }
        }
        
        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/challenge/extendTime");
            var body = new JSONClass();
            return HttpRequestFactory.Post(url, body);
        }
    }
}
