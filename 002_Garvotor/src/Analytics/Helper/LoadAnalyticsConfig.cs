/*
 * Reads the whole analytics YAML config as text, from a path relative to the process's working
 * directory.
 */
using System.IO;

namespace Garvotor.Analytics.Helper
{
    public class LoadAnalyticsConfig
    {
        const string CONFIG_PATH = "Data/analytics-config.yml";

        public LoadAnalyticsConfig() { }

        public static string Execute()
        {
            return File.ReadAllText(CONFIG_PATH);
        }
    }
}
