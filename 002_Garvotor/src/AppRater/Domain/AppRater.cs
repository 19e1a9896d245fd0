/*
 * Entry point for showing a rate-the-app prompt on Android, on iOS or in the editor. Each factory
 * picks a provider, and the constructor configures it once with the app id and attempt count
 * before wrapping it in a ShowAppRater action. Dialog texts can be given at creation and shown
 * later with Show, or passed on each call to ShowWith. AppRaterData validates the texts when they
 * are built, and Show also requires stored texts to exist.
 */
using System;
using Garvotor.AppRater.Configuration;
using Garvotor.AppRater.Domain.Actions;
using Garvotor.AppRater.Domain.Errors;
using Garvotor.AppRater.Domain.Providers;

namespace Garvotor.AppRater.Domain
{
    public class AppRater
    {
        private readonly AppRaterData _appRaterData;
        private readonly IAppRaterProvider _appRaterProvider;
        private readonly ShowAppRater _showAppRater;

        private AppRater(string appId, int attempsToShow, AppRaterData appRaterData, IAppRaterProvider appRaterProvider)
        {
            _appRaterData = appRaterData;

            _appRaterProvider = appRaterProvider;
            // Configure runs once, here; the Android and editor factories pass an empty app id.
            _appRaterProvider.Configure(appId, attempsToShow);

            _showAppRater = ShowAppRater.CreateWith(_appRaterProvider);
        }

        public static AppRater CreateForAndroidWith(int attempsToShow)
        {
            return new AppRater(String.Empty, attempsToShow, null, new AppRaterAndroid());
        }

        public static AppRater CreateForAndroidWith(int attempsToShow, string title, string message, string rateNowLabel, string rateLaterLabel, string notNowLabel)
        {
            // The texts are built and validated before the provider, so an empty text throws
            // ArgumentException before any provider is created.
            var appRaterData = AppRaterData.With(title, message, rateNowLabel, rateLaterLabel, notNowLabel);
            return new AppRater(String.Empty, attempsToShow, appRaterData, new AppRaterAndroid());
        }

        public static AppRater CreateForiOSWith(string appId, int attempsToShow)
        {
            // Only the iOS factories require an app id, and this check also runs before any
            // provider is created.
            AssertValidAppId(appId);
            return new AppRater(appId, attempsToShow, null, new AppRateriOS());
        }

        public static AppRater CreateForiOSWith(string appId, int attempsToShow, string title, string message, string rateNowLabel, string rateLaterLabel, string notNowLabel)
        {
            AssertValidAppId(appId);
            var appRaterData = AppRaterData.With(title, message, rateNowLabel, rateLaterLabel, notNowLabel);
            return new AppRater(appId, attempsToShow, appRaterData, new AppRateriOS());
        }

        public static AppRater CreateForEditorWith(int attempsToShow)
        {
            return new AppRater(String.Empty, attempsToShow, null, new AppRaterEditor());
        }

        public static AppRater CreateForEditorWith(int attempsToShow, string title, string message, string rateNowLabel, string rateLaterLabel, string notNowLabel)
        {
            var appRaterData = AppRaterData.With(title, message, rateNowLabel, rateLaterLabel, notNowLabel);
            return new AppRater(String.Empty, attempsToShow, appRaterData, new AppRaterEditor());
        }

        private static void AssertValidAppId(string appId)
        {
            if (string.IsNullOrEmpty(appId))
            {
                throw new ArgumentException("App Id cannot be null or Empty in iOS Platform.");
            }
        }

        public void Show()
        {
            // Factories without texts store null, so Show on such an instance throws
            // InvalidAppRaterData, while ShowWith with texts works on any instance.
            AssertValidData();
            ShowWith(_appRaterData);
        }

        public void ShowWith(string title, string message, string rateNowLabel, string rateLaterLabel, string notNowLabel)
        {
            // Builds fresh texts for this call only; the stored texts are not replaced.
            var appRaterData = AppRaterData.With(title, message, rateNowLabel, rateLaterLabel, notNowLabel);
            ShowWith(appRaterData);
        }

        private void ShowWith(AppRaterData appRaterData)
        {
            _showAppRater.With(appRaterData);
        }

        private void AssertValidData()
        {
            if (_appRaterData == null)
            {
                throw new InvalidAppRaterData("You attempt to show AppRater with null data information.");
            }
        }
    }
}
