/*
 * Forwards analytics events, revenue and user info to the Amplitude SDK instance, which is
 * initialized with the API key at construction. AddEventProvider subscribes this tagger to all
 * three kinds of update from an event provider.
 */
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers
{
    public class AmplitudeTagger : IAnalyticsTagger, ITagEvent, IRevenueEvent, IUserUpdateEvent
    {
        private readonly Amplitude amplitude;

        public AmplitudeTagger(string apiKey)
        {
            amplitude = Amplitude.getInstance();
            amplitude.init(apiKey);
        }

        public string Id => "amplitude";

        /// <summary>
        /// Does nothing; user properties are sent with whatever keys they already have.
        /// </summary>
        public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys)
        {
        }

        public void AddEventProvider(IEventProvider eventProvider)
        {
            eventProvider.RegisterTagger(this);
            eventProvider.RegisterRevenueTagger(this);
            eventProvider.OnUserInfoUpdate(UpdateUserInfo);
        }

        /// <summary>
        /// Passes the property dictionary to Amplitude unchanged.
        /// </summary>
        public void TagEvent(string eventKey, Properties data)
        {
            amplitude.logEvent(eventKey, data.Data);
        }

        public void TagRevenue(RevenueProperties revenueProperties)
        {
            amplitude.logRevenue(revenueProperties.ProductId, revenueProperties.Quantity, revenueProperties.Price,
                revenueProperties.Receipt, revenueProperties.ReceiptSignature);
        }

        /// <summary>
        /// Sends the full current property dictionary on each update, not just the changed entry.
        /// </summary>
        public void UpdateUserInfo(UserInfo userInfo)
        {
            amplitude.setUserId(userInfo.Id);
            amplitude.setUserProperties(userInfo.Properties.Data);
        }
    }
}
