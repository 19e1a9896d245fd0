/*
 * Checks the active settings profile by name and reports a platform label.
 */
using System;
using System.Linq;
using Game.Settings;
using UnityEngine;

namespace Game.Utils
{
    public static class EnvironmentUtils
    {
        public static bool CheckProfiles(params string[] profiles)
        {
            var current = GameSettings.Profile.ToString();
            // The comparison ignores case. When no profiles are given, it returns false.
            return profiles.Any(p => string.Equals(p, current, StringComparison.OrdinalIgnoreCase));
        }

        public static string MainPlatform()
        {
            // Every platform other than iPhone, the editor included, reports ANDROID.
            return Application.platform == RuntimePlatform.IPhonePlayer ? "IOS" : "ANDROID";
        }
    }
}
