/*
 * Turns tagger lists into single dispatch actions for events and revenue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers.Design;

namespace Garvotor.Analytics.TagRules
{
    public static class TaggerListExtensions
    {
        public static Action<string, Properties> FilterWith(this List<ITagEvent> taggers, string eventKey, IRuleSet rules)
        {
            // Filtering happens once, using eventKey; the returned action sends whatever key it is
            // later given to that fixed set of taggers.
            var accepted = taggers.Where(tagger => rules.Accepts(tagger, eventKey)).ToList();
            return (key, properties) => accepted.ForEach(tagger => tagger.TagEvent(key, properties));
        }

        public static Action<RevenueProperties> AllEvents(this List<IRevenueEvent> taggers)
        {
            // Copies the list so taggers added later are not called.
            var all = taggers.ToList();
            return revenue => all.ForEach(tagger => tagger.TagRevenue(revenue));
        }
    }
}
