/*
 * Fetches the free-mode edit rules and turns each JSON entry into a rule through
 * FreeModeRule.CreateRule, keeping the order of the array.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.FreeMode
{
    public class GetFreeModeRulesCommand : Command<List<IFreeModeRule>>
    {
        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("edit-rules");
            return HttpRequestFactory.Get(resource);
        }

        protected override List<IFreeModeRule> MapResponse(JSONNode response)
        {
            var rules = new List<IFreeModeRule>();
            JSONArray jsonRules = response["rules"].AsArray;
            // When rules is not an array the method returns an empty list rather than null.
            if (jsonRules != null)
            {
                rules.AddRange(jsonRules.Cast<JSONNode>().Select(FreeModeRule.CreateRule));
            }
            return rules;
        }
    }
}
