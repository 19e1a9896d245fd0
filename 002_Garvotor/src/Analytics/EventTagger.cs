/*
 * Central analytics hub. Adapters passed at creation receive the user property keys and this
 * instance, and tagger objects are registered here. TagEvent validates its arguments, then asks
 * the registered taggers, through FilterWith with the event key and the current rule set, for a
 * single callable and invokes it once. TagRevenueEvent does the same with the revenue taggers but
 * uses no rules. The user id and properties live in a private UserInfo, and handlers passed to
 * OnUserInfoUpdate are subscribed to its update event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.TagRules;
using Garvotor.Analytics.User;
using JetBrains.Annotations;

namespace Garvotor.Analytics
{
    public class EventTagger : IEventProvider
    {
        private readonly IUserPropertyKeys _userPropertyKeys;
        /// <summary>
        /// Taggers are kept in registration order, and Add does no duplicate check, so registering
        /// the same tagger twice keeps two entries.
        /// </summary>
        private readonly List<ITagEvent> _taggers = new List<ITagEvent>();
        private readonly List<IRevenueEvent> _revenueTaggers = new List<IRevenueEvent>();

        private EventTagger(IUserPropertyKeys userPropertyKeys, params IAnalyticsTagger[] adapters)
        {
            UserInfo = new UserInfo();
            _userPropertyKeys = userPropertyKeys;
            Rules = new DefaultRuleSet();
            // Runs only after every field is set, because each adapter immediately receives the
            // property keys and this partly built instance.
            adapters.ToList().ForEach(AddAdapter);
        }

        private UserInfo UserInfo { get; set; }
        /// <summary>
        /// The setter is public and the getter private, so the rule set can be swapped at any time,
        /// and the next TagEvent uses whichever one is current.
        /// </summary>
        public IRuleSet Rules { private get; set; }

        [UsedImplicitly]
        public static EventTagger With(params IAnalyticsTagger[] adapters)
        {
            return With(UserPropertyKeys.New(), adapters);
        }

        [UsedImplicitly]
        public static EventTagger With(IUserPropertyKeys userPropertyKeys, params IAnalyticsTagger[] adapters)
        {
            return new EventTagger(userPropertyKeys, adapters);
        }

        private void AddAdapter(IAnalyticsTagger adapter)
        {
            adapter.SetUserAnalyticsPropertyKeys(_userPropertyKeys);
            adapter.AddEventProvider(this);
        }

        public void RegisterRevenueTagger(IRevenueEvent tagger)
        {
            _revenueTaggers.Add(tagger);
        }

        public void RegisterTagger(ITagEvent tagger)
        {
            _taggers.Add(tagger);
        }

        public void OnUserInfoUpdate(UserUpdateEvent userInfoUpdateHandler)
        {
            UserInfo.OnUserInfoUpdated += userInfoUpdateHandler;
        }

        public string UserId
        {
            get { return UserInfo.Id; }
        }

        public void SetUserId(string userId)
        {
            UserInfo.SetUserId(userId);
        }

        public void SetUserProperty(string key, object value)
        {
            UserInfo.UpdateProperty(key, value);
        }

        public void SetUserProperties(Properties properties)
        {
            UserInfo.UpdateProperties(properties);
        }

        public IUserPropertyKeys GetUserPropertyKeys()
        {
            return _userPropertyKeys;
        }

        public bool HasRevenueTagger(IRevenueEvent tagger)
        {
            return _revenueTaggers.Contains(tagger);
        }

        public bool HasTagger(ITagEvent tagger)
        {
            return _taggers.Contains(tagger);
        }

        public void TagEvent(string eventKey)
        {
            TagEvent(eventKey, Properties.Empty);
        }

        public void TagEvent(string eventKey, Properties properties)
        {
            if (eventKey == null)
            {
                throw new Exception("Event key cannot be null");
            }

            if (properties == null)
            {
                throw new Exception("Properties cannot be null");
            }

            var tagEvent = _taggers.FilterWith(eventKey, Rules);
            tagEvent(eventKey, properties);
        }

        public void TagRevenueEvent(RevenueProperties revenueProperties)
        {
            if (revenueProperties == null)
            {
                throw new Exception("Revenue Properties cannot be null");
            }

            // Revenue taggers are combined without the rule set, so Rules never restricts revenue
            // events.
            var revenueEvent = _revenueTaggers.AllEvents();
            revenueEvent(revenueProperties);
        }
    }
}
