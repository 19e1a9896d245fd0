// Stand-in for the Facebook Unity SDK's Facebook.Unity.FB, with no network: the user and their friends are the local stand-in ones of
// friends.json (beside this file, built into the assembly). Init completes on the next frame and restores the login kept on the device;
// login completes for that user with a token made then; Graph API calls ("me", "me/friends", "<id>") answer from the file; logout forgets
// the token (FB SDK 7.x API; SDK stand-in, see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityStandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class FB
    {
        private const string NoAccessTokenResponse = "{\"error\":{\"message\":\"An active access token must be used to query information about the current user.\",\"type\":\"OAuthException\",\"code\":2500}}";
        private const string NoSuchObjectResponse = "{\"error\":{\"message\":\"Unsupported get request.\",\"type\":\"GraphMethodException\",\"code\":100}}";

        private static readonly JObject People = JObject.Parse(new StreamReader(typeof(FB).Assembly.GetManifestResourceStream("Facebook.Unity.friends.json")).ReadToEnd());

        private static string LoginFile => Path.Combine(Application.persistentDataPath, "facebook-login.json");

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            SdkCallbacks.NextFrame(() =>
            {
                AccessToken.CurrentAccessToken = null;
                if (File.Exists(LoginFile))
                {
                    var kept = JObject.Parse(File.ReadAllText(LoginFile));
                    AccessToken.CurrentAccessToken = new AccessToken((string)kept["token"], (string)kept["userId"], kept["permissions"].Values<string>().ToList());
                }
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        /// <summary>
        /// Empty in this stub, whereas the real SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// No dialog opens and the login never fails or is cancelled here, whereas the real SDK
        /// shows a login dialog that the player may close; every requested permission is granted,
        /// with public_profile added.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            SdkCallbacks.NextFrame(() =>
            {
                var userId = (string)People["user"]["id"];
                var granted = (permissions ?? Enumerable.Empty<string>()).Concat(new[] { "public_profile" }).Distinct().ToList();
                var token = new AccessToken("stand-in-fb-" + Guid.NewGuid().ToString("N"), userId, granted);
                File.WriteAllText(LoginFile, new JObject { ["token"] = token.TokenString, ["userId"] = userId, ["permissions"] = new JArray(granted) }.ToString());
                AccessToken.CurrentAccessToken = token;
                callback?.Invoke(new Result { AccessToken = token, RawResult = new JObject { ["access_token"] = token.TokenString, ["user_id"] = userId }.ToString() });
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            File.Delete(LoginFile);
        }

        /// <summary>
        /// The HTTP method and form data are ignored, so a POST or DELETE answers as a GET would,
        /// whereas the real SDK sends the request with both.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            SdkCallbacks.NextFrame(() =>
            {
                if (!IsLoggedIn)
                {
                    callback?.Invoke(new Result { Error = "An active access token must be used", RawResult = NoAccessTokenResponse });
                    return;
                }
                var path = query.Split('?')[0].Trim('/');
                var friends = People["friends"].Select(Person).ToList();
                JObject answer = null;
                if (path == "me/friends") answer = new JObject { ["data"] = new JArray(friends), ["summary"] = new JObject { ["total_count"] = friends.Count } };
                else if (path == "me") answer = Person(People["user"]);
                else answer = friends.FirstOrDefault(friend => (string)friend["id"] == path);
                if (answer == null) callback?.Invoke(new Result { Error = "Unsupported get request", RawResult = NoSuchObjectResponse });
                else callback?.Invoke(new Result { RawResult = answer.ToString() });
            });
        }

        private static JObject Person(JToken person)
        {
            return new JObject { ["id"] = person["id"], ["name"] = person["name"] };
        }

        private sealed class Result : ILoginResult, IGraphResult
        {
            public string Error { get; set; }
            public string RawResult { get; set; }
            public bool Cancelled { get; set; }
            public AccessToken AccessToken { get; set; }
        }
    }
}
