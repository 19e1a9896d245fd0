/*
 * Rule set that accepts every tagger for every event key.
 */
using Garvotor.Analytics.Taggers.Design;

namespace Garvotor.Analytics.TagRules
{
    public class DefaultRuleSet : IRuleSet
    {
        public bool Accepts(ITagEvent tagger, string eventKey)
        {
            return true;
        }
    }
}
