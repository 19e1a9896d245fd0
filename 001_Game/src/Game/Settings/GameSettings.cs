/*
 * Exposes the game's settings as static properties. The [SettingsValue] properties only declare a
 * key and an optional default string; nothing in this class assigns them. The computed properties
 * read LocalProperties or Unity's Application on every access, so they reflect the current state
 * each time.
 */
using UnityEngine;

namespace Game.Settings
{
    public class GameSettings
    {
        public static Profile Profile
        {
            get
            {
                // Matches the enum name case-insensitively; a missing or unparseable "profile"
                // entry falls back to Prod.
                var profile = LocalProperties.GetEnum<Profile>("profile", true);
                return profile != null ? profile.Value : Profile.Prod;
            }
        }

        [SettingsValue("game.identifier")]
        public static string Identifier { get; private set; }
        
        public static string PackageName
        {
            get
            {
                return Application.identifier;
            }
        }

        [SettingsValue("proxy.name")]
        public static string ProxyName { get; set; }

        [SettingsValue("proxy.url")]
        public static string ProxyUrl { get; private set; }

        [SettingsValue("api.url")]
        public static string ApiUrl { get; private set; }

        [SettingsValue("platform.url")]
        public static string PlatformUrl { get; private set; }

        public static string TargetUrl
        {
            get
            {
                // ProxyUrl is used as a format string: with ProxyName "dev", each {0} in ProxyUrl
                // becomes "dev". A null or empty ProxyName selects ApiUrl instead.
                return string.IsNullOrEmpty(ProxyName) ? ApiUrl : string.Format(ProxyUrl, ProxyName);
            }
        }

        [SettingsValue("http.timeout", DefaultValue = "10000")]
        public static int HttpTimeout { get; private set; }

        [SettingsValue("notification.preschedule.time", DefaultValue = "6")]
        public static int PrescheduleTime { get; private set; }

        [SettingsValue("min.resume.time", DefaultValue = "30")]
        public static int MinResumeTime { get; private set; }

        [SettingsValue("logging.enabled", DefaultValue = "true")]
        public static bool LogEnabled { get; private set; }

        [SettingsValue("logging.filter", DefaultValue = "Log")]
        public static LogType FilterLogType { get; private set; }

        [SettingsValue("social.login.timeout", DefaultValue = "5")]
        public static float SocialLoginTimeOut { get; private set; }

        public static bool DebugIgnoreLocks
        {
            get
            {
                var ignoreLocks = LocalProperties.GetBool("ignoreLocks");

                // True only when "ignoreLocks" exists and parses as a boolean true; a missing or
                // malformed entry reads as false.
                return ignoreLocks != null && ignoreLocks.Value;
            }
        }

    }
}
