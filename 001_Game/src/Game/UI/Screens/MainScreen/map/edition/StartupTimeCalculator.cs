/*
 * Reports, once per run, how long the app took to start, and flags whether this is the first
 * launch on the device.
 */
using Garvotor.Utils;
using Game.Metrics;
using UnityEngine;

namespace Game.UI.Screens.MainScreen.map.edition
{
    public class StartupTimeCalculator : MonoBehaviourSingleton<StartupTimeCalculator>
    {
        private const string FIRST_LAUNCH_KEY = "StartupTimeCalculator.launched";

        private bool _sent;

        public void SendEventTimeToStartApplication()
        {
            if (_sent)
            {
                return;
            }
            _sent = true;
            // The key is set right after this, so only the very first run reads 0.
            bool firstLaunch = PlayerPrefs.GetInt(FIRST_LAUNCH_KEY, 0) == 0;
            PlayerPrefs.SetInt(FIRST_LAUNCH_KEY, 1);
            // realtimeSinceStartup counts seconds since the app started, regardless of time scale.
            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_NAV_TIME_TO_START_APPLICATION,
                MetricsDataGenerator.DataForStartupApplication(firstLaunch, Time.realtimeSinceStartup));
        }
    }
}
