/*
 * Applies the GameSettings logging options to Unity's logger and installs an AndroidLogHandler,
 * using the GameSettings values current at run time. A static flag makes later instances skip
 * this.
 */
using System.Collections;
using Game.Logging.Handlers;
using Game.Settings;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Game.Loading.Tasks
{
    public class ConfigLoggingLoadingTask : LoadingTask
    {
        public ConfigLoggingLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            if (done) yield break;

            Debug.unityLogger.logEnabled = GameSettings.LogEnabled;
            Debug.unityLogger.filterLogType = GameSettings.FilterLogType;
            Debug.unityLogger.logHandler = new AndroidLogHandler();

            done = true;
        }

        protected static bool done = false;
    }
}
