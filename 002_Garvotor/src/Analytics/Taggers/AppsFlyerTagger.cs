/*
 * Sends analytics events, purchases and the customer user id to AppsFlyer. Building the tagger
 * sets the key and app id and tracks the app launch. Instances can only be created through
 * ForAllPlatformsWith.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;
using UnityEngine;

namespace Garvotor.Analytics.Taggers
{
    public class AppsFlyerTagger : IAnalyticsTagger, ITagEvent, IRevenueEvent, IUserUpdateEvent
    {
        private AppsFlyerTagger(string devKey, string appId)
        {
            AppsFlyer.setAppsFlyerKey(devKey);
            AppsFlyer.setAppID(appId);
            AppsFlyer.trackAppLaunch();
        }

        public static IAnalyticsTagger ForAllPlatformsWith(string devKey, string iosAppId, string androidAppId)
        {
            // Any platform other than the iPhone player, including the editor and Android, gets
            // the Android app id.
            return new AppsFlyerTagger(devKey, Application.platform == RuntimePlatform.IPhonePlayer ? iosAppId : androidAppId);
        }

        public string Id => "appsflyer";

        public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys)
        {
        }

        public void AddEventProvider(IEventProvider eventProvider)
        {
            eventProvider.RegisterTagger(this);
            eventProvider.RegisterRevenueTagger(this);
            eventProvider.OnUserInfoUpdate(UpdateUserInfo);
        }

        public void TagEvent(string eventKey, Properties data)
        {
            // AppsFlyer rich events take string values, so each value is converted with ToString
            // and a null value becomes an empty string.
            AppsFlyer.trackRichEvent(eventKey, data.Data.ToDictionary(entry => entry.Key, entry => entry.Value == null ? string.Empty : entry.Value.ToString()));
        }

        public void TagRevenue(RevenueProperties revenueProperties)
        {
            // Revenue is sent as the af_purchase event; the price uses the invariant culture, so
            // 1.5 is written as 1.5 rather than 1,5 on comma-decimal devices.
            AppsFlyer.trackRichEvent("af_purchase", new Dictionary<string, string>
            {
                {"af_content_id", revenueProperties.ProductId},
                {"af_quantity", revenueProperties.Quantity.ToString()},
                {"af_revenue", revenueProperties.Price.ToString(System.Globalization.CultureInfo.InvariantCulture)}
            });
        }

        public void UpdateUserInfo(UserInfo userInfo)
        {
            // A null id is skipped rather than sent.
            if (userInfo.Id != null)
                AppsFlyer.setCustomerUserID(userInfo.Id);
        }
    }
}
