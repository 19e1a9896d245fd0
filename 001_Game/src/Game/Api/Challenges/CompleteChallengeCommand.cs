/*
 * Reports the end of a challenge. PreProcess increments the played count and then exactly one of
 * quit, won or lost, with quit taking precedence over success. The request PUTs success, seconds
 * and quit as JSON, and WaitForResponse is true only when the challenge succeeded. The result is
 * the list of effects captured while GetEffects runs.
 */
using System.Collections.Generic;
using Game.Api.Effects;
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Challenges
{
    public class CompleteChallengeCommand : Command<List<IEffect>>
    {
        private bool success;
        private int seconds;
        private bool quit;

        private List<IEffect> data;
        
        public CompleteChallengeCommand(bool success, int seconds, bool quit)
        {
            this.success = success;
            this.seconds = seconds;
            this.quit = quit;
        }
        
        public override bool WaitForResponse
        {
            get { return success; }
        }
        
        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/challenge");
            var body = CreateRequestBody();
            return HttpRequestFactory.Put(url, body);
        }

        protected override void PreProcess()
        {
            playerFacade.GetStats().IncrementPlayedRandomCount();
            // For example, quit true with success true counts as played plus quit, not won.
            if (quit)
            {
                playerFacade.GetStats().IncrementQuitRandomCount();
            }
            else if (success)
            {
                playerFacade.GetStats().IncrementWonRandomCount();
            }
            else
            {
                playerFacade.GetStats().IncrementLostRandomCount();
            }
        }

        public JSONClass CreateRequestBody()
        {
            var body = new JSONClass();

            body.Add("success", new JSONData(success));
            body.Add("seconds", new JSONData(seconds));
            body.Add("quit", new JSONData(quit));

            return body;
        }

        /// <summary>
        /// Returns the list that GetEffects filled, so GetEffects must run on this instance before
        /// MapResponse; otherwise the result is null.
        /// </summary>
        protected override List<IEffect> MapResponse(JSONNode response)
        {
            return data;
        }

        protected override IEnumerable<IEffect> GetEffects(JSONNode response)
        {
            var mapped = base.GetEffects(response);

            data = new List<IEffect>();
            foreach (var item in mapped)
            {
                data.Add(item);    
            }

            return mapped;
        }
    }
}
