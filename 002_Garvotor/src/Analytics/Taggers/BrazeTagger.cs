/*
 * Forwards analytics to the Appboy SDK: attached to an event provider, it registers itself for
 * tagged events, logged as custom events, and for user info updates. The SDK user is switched only
 * when a non-null id different from the last one arrives, and every user property is then written
 * as a string attribute.
 */
using Appboy;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers
{
    public class BrazeTagger : IAnalyticsTagger, ITagEvent, IUserUpdateEvent
    {
        private string userId;

        public string Id => "braze";

        /// <summary>
        /// The keys are ignored; properties are taken as they come in UserInfo.
        /// </summary>
        public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys)
        {
        }

        public void AddEventProvider(IEventProvider eventProvider)
        {
            eventProvider.RegisterTagger(this);
            eventProvider.OnUserInfoUpdate(UpdateUserInfo);
        }

        public void TagEvent(string eventKey, Properties data)
        {
            AppboyBinding.LogCustomEvent(eventKey, data.Data);
        }

        public void UpdateUserInfo(UserInfo userInfo)
        {
            if (userInfo.Id != null && userInfo.Id != userId)
            {
                userId = userInfo.Id;
                AppboyBinding.ChangeUser(userId);
            }

            foreach (var property in userInfo.Properties.Data)
            {
                // Null values are written as empty strings, the rest as their ToString text.
                AppboyBinding.SetCustomUserAttribute(property.Key, property.Value == null ? string.Empty : property.Value.ToString());
            }
        }
    }
}
