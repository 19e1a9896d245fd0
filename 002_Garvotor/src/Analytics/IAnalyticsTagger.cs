/*
 * Declares a named analytics tagger that takes user property keys and attaches to event providers.
 */
using Garvotor.Analytics.User;

namespace Garvotor.Analytics
{
    public interface IAnalyticsTagger
    {
        string Id { get; }

        void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys);

        void AddEventProvider(IEventProvider eventProvider);
    }
}
