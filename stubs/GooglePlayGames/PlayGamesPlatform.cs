// Stand-in for the Google Play Games plugin's GooglePlayGames.PlayGamesPlatform: authentication answers "not signed in" on the next frame (GPGS 0.9/0.10 API; SDK stand-in, see README).
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityStandIn;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static volatile PlayGamesPlatform sInstance;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration) { }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null)
                    InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
                return sInstance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (sInstance != null)
            {
                if (DebugLogEnabled) Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            sInstance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            // Unlike the real plugin, this does not set Social.Active.
            return Instance;
        }

        public void Authenticate(Action<bool, string> callback, bool silent)
        {
            // Every call fails on the next frame in this stub, whereas the real plugin attempts a
            // Google Play sign-in.
            SdkCallbacks.NextFrame(() => callback?.Invoke(false, "Google Play Games is not available on this platform"));
        }

        public string GetIdToken()
        {
            Debug.LogError("GetIdToken can only be called after authentication.");
            return null;
        }

        public void SignOut() { }
    }
}
