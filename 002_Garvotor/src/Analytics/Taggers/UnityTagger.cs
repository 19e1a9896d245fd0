/*
 * Sends custom events and the user id to Unity Analytics. It registers only as an event tagger and
 * user-info listener, so revenue events never reach it.
 */
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers
{
    public class UnityTagger : IAnalyticsTagger, ITagEvent, IUserUpdateEvent
    {
        public string Id => "unity";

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
            UnityEngine.Analytics.Analytics.CustomEvent(eventKey, data.Data);
        }

        /// <summary>
        /// Only the id is forwarded; user properties are not sent.
        /// </summary>
        public void UpdateUserInfo(UserInfo userInfo)
        {
            UnityEngine.Analytics.Analytics.SetUserId(userInfo.Id);
        }
    }
}
