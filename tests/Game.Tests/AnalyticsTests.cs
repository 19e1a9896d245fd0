/*
 * Checks that EventTagger passes user properties, the user id, events and revenue to every tagger
 * it was made with. A Recorder tagger sits beside the real taggers, registers itself with the
 * event provider, and records each event as its key and property count, each revenue event, and
 * the latest user info. The test sets user properties in several calls, then checks the merged
 * result, the events and revenue recorded, and that an event with null properties throws.
 */
using System;
using System.Collections.Generic;
using Game.Metrics.Taggers;
using Garvotor.Analytics;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;
using Xunit;

namespace Game.Tests
{
    public class AnalyticsTests
    {
        /// <summary>
        /// Registers as both an event tagger and a revenue tagger, and keeps the user info from
        /// each update, so the test can read what EventTagger sent.
        /// </summary>
        private class Recorder : IAnalyticsTagger, ITagEvent, IRevenueEvent
        {
            public readonly List<string> Events = new List<string>();
            public readonly List<RevenueProperties> Revenue = new List<RevenueProperties>();
            public UserInfo User;

            public string Id => "recorder";
            public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys) { }

            public void AddEventProvider(IEventProvider eventProvider)
            {
                eventProvider.RegisterTagger(this);
                eventProvider.RegisterRevenueTagger(this);
                eventProvider.OnUserInfoUpdate(info => User = info);
            }

            /// <summary>
            /// An event is kept as its key and property count: "win" with two properties gives
            /// "win:2".
            /// </summary>
            public void TagEvent(string eventKey, Properties data) { Events.Add(eventKey + ":" + data.Data.Count); }
            public void TagRevenue(RevenueProperties revenueProperties) { Revenue.Add(revenueProperties); }
        }

        [Fact]
        public void EventTaggerHandsEventsRevenueAndMergedUserPropertiesToEveryTagger()
        {
            var recorder = new Recorder();
            var tagger = EventTagger.With(new ValdelinUserPropertyKeys(), recorder, new CustomFirebaseTagger(), new AmplitudeTagger("key"),
                new UnityTagger(), new BrazeTagger(), AppsFlyerTagger.ForAllPlatformsWith("dev", "ios", "android"));

            tagger.SetUserProperties(new Properties(new Dictionary<string, object> { { "level", 2 }, { "gender", "male" } }));
            tagger.SetUserId("u1");
            tagger.SetUserProperty("level", 3);
            // The properties are merged: level 2 is replaced by 3, gender stays, and coins_balance
            // is added, as the next assertions check.
            tagger.SetUserProperties(new Properties(new Dictionary<string, object> { { "coins_balance", 10.5 } }));

            Assert.Equal("u1", tagger.UserId);
            // The id reaches the recorder through the OnUserInfoUpdate callback it registered.
            Assert.Equal("u1", recorder.User.Id);
            Assert.Equal(new Dictionary<string, object> { { "level", 3 }, { "gender", "male" }, { "coins_balance", 10.5 } }, recorder.User.Properties.Data);

            tagger.TagEvent("start");
            tagger.TagEvent("win", new Properties(new Dictionary<string, object> { { "stars", 3 }, { "mode", "rush" } }));
            tagger.TagRevenueEvent(RevenueProperties.With("gems", 2, 1.98));
            // "start" was tagged without properties yet gives "start:0", so the recorder got an
            // empty Properties, not null.
            Assert.Equal(new[] { "start:0", "win:2" }, recorder.Events);
            Assert.Equal("gems", Assert.Single(recorder.Revenue).ProductId);
            // Assert.Throws matches the exact type, so null properties must raise a plain
            // Exception, not a subclass.
            Assert.Throws<Exception>(() => tagger.TagEvent("lose", null));
        }
    }
}
