/*
 * Central analytics hub that taggers register with. It accepts event and revenue taggers plus
 * user-update callbacks, and holds the user id and properties. It exposes the property key names
 * and tags events with or without properties, as well as revenue events.
 */
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics
{
    public interface IEventProvider
    {
        void RegisterTagger(ITagEvent tagger);

        void RegisterRevenueTagger(IRevenueEvent tagger);

        void OnUserInfoUpdate(UserUpdateEvent userInfoUpdateHandler);

        string UserId { get; }

        void SetUserId(string userId);

        void SetUserProperty(string key, object value);

        void SetUserProperties(Properties properties);

        IUserPropertyKeys GetUserPropertyKeys();

        void TagEvent(string eventKey);

        void TagEvent(string eventKey, Properties properties);

        void TagRevenueEvent(RevenueProperties revenueProperties);
    }
}
