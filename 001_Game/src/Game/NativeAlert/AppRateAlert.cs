/*
 * Wraps an Android app-rating prompt. The constructor looks up all five localized texts once. Show
 * builds a fresh AppRater from them with a single attempt. SetNextTimeInvokation stores a date
 * seven days ahead in PlayerPrefs as tick text.
 */
using Garvotor.AppRater.Domain;
using Garvotor.Utils;
using Game.Localization;
using UnityEngine;
using System;
using Garvotor.Analytics;
using Garvotor.Analytics.Data;

namespace Game.NativeAlert
{
    public class AppRateAlert
    {
        private const int ATTEMPTS_TO_SHOW = 1;
        private const string ScheduleAppRateKey = "schedule-app-rate";
        private const double DAYS_TO_NEXT_TIME = 7;

        private string _title;
        private string _message;
        private string _rateNowLabel;
        private string _rateLaterLabel;
        private string _notNowLabel;

        public AppRateAlert()
        {
            _title = GameLocalizationManager.Instance.getText("TID_popup_rate_title");
            _message = GameLocalizationManager.Instance.getText("TID_popup_rate_text");
            _rateNowLabel = GameLocalizationManager.Instance.getText("TID_rate_now");
            _rateLaterLabel = GameLocalizationManager.Instance.getText("TID_later");
            _notNowLabel = GameLocalizationManager.Instance.getText("TID_rate_no");
        }

        private AppRater GetAppRater()
        {
            return AppRater.CreateForAndroidWith(ATTEMPTS_TO_SHOW, _title, _message, _rateNowLabel, _rateLaterLabel, _notNowLabel);
        }

        public void Show()
        {
           GetAppRater().Show();
        }

        public void SetNextTimeInvokation()
        {
            // Counts from midnight today rather than from now, so every call on the same day
            // stores the same value. The value is saved as DateTime.Ticks text, so a reader must
            // parse it with new DateTime(long).
            DateTime date = DateTime.Today.AddDays(DAYS_TO_NEXT_TIME);
            PlayerPrefs.SetString(ScheduleAppRateKey, date.Ticks.ToString());
        }
    }
}
