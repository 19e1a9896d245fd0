/*
 * Decides whether a given tagger should receive a given event key.
 */
using Garvotor.Analytics.Taggers.Design;

namespace Garvotor.Analytics.TagRules
{
    public interface IRuleSet
    {
        bool Accepts(ITagEvent tagger, string eventKey);
    }
}
