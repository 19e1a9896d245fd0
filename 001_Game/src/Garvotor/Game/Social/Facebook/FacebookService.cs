/*
 * Wraps the Facebook Unity SDK for the game: it initializes the SDK, logs the user in and out,
 * passes the current access token to the game's command manager, reads friend data from the Graph
 * API and downloads friend pictures. Init must finish before LogIn can show a dialog. After a
 * successful login, or a ReLogIn with a live session, SendSocialLoginCommand reads
 * AccessToken.CurrentAccessToken and sends its user id and token through
 * GameInstances.commandsManager.SocialLogin. Both friend queries parse the raw Graph response with
 * SimpleJSON and build results through CreateSocialFriend. DownloadOrCreateThumbnail is a
 * coroutine that polls an ImageDownloader once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Game.Logic;
using Game.Settings;
using Game.Social;
using Game.UI;
using Game.Utils;
using Game.Utils.Collections;
using SimpleJSON;
using UnityEngine;

namespace Garvotor.Game.Social.Facebook
{
    public class FacebookService
    {
        public static void Init(Action callback)
        {
            // The callback is wrapped so OnInitialized can activate the app before control returns
            // to the caller.
            global::Facebook.Unity.FB.Init(() => OnInitialized(callback), OnHideUnity);
        }

        private static void OnInitialized(Action callback)
        {
            Debug.LogFormat("Facebook IsLoggedIn='{0}' IsInitialized='{1}'", global::Facebook.Unity.FB.IsLoggedIn, global::Facebook.Unity.FB.IsInitialized);

            // ActivateApp runs only when init succeeded, but the callback runs in both cases, so
            // callers must check IsInitialized or IsLoggedIn themselves.
            if (global::Facebook.Unity.FB.IsInitialized)
            {
                global::Facebook.Unity.FB.ActivateApp();
            }
            if (callback != null)
            {
                callback();
            }
        }

        private static void OnHideUnity(bool isGameShown)
        {
        }

        public static bool IsLoggedIn()
        {
            // IsInitialized is checked first, so this returns false until Init has completed.
            return global::Facebook.Unity.FB.IsInitialized && global::Facebook.Unity.FB.IsLoggedIn;
        }

        public static void LogOut()
        {
            global::Facebook.Unity.FB.LogOut();
        }

        public static void LogIn(Action onSuccess, Action onError = null)
        {
            // Without an initialized SDK no dialog is shown and onError is called at once; if
            // onError is null, nothing happens.
            if (global::Facebook.Unity.FB.IsInitialized)
            {
                // Only the user_friends read permission is requested, which the me/friends query
                // below needs.
                List<string> permissions = new List<string>() { "user_friends" };
                global::Facebook.Unity.FB.LogInWithReadPermissions(permissions, result => AuthCallback(result, onSuccess, onError));
            }
            else if (onError != null)
            {
                onError();
            }
        }

        /// <summary>
        /// Resends the stored token without showing a login dialog, and does nothing when there is
        /// no session.
        /// </summary>
        public static void ReLogIn()
        {
            if (global::Facebook.Unity.FB.IsLoggedIn)
            {
                SendSocialLoginCommand();
            }
        }

        private static void AuthCallback(ILoginResult result, Action onSuccess, Action onError)
        {
            Debug.LogFormat("Facebook OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", global::Facebook.Unity.FB.IsLoggedIn, global::Facebook.Unity.FB.IsInitialized);

            // Success is judged by FB.IsLoggedIn rather than by the result object, so a cancelled
            // login and a failed login both reach the else branch.
            if (global::Facebook.Unity.FB.IsLoggedIn)
            {
                AccessToken accessToken = AccessToken.CurrentAccessToken;
                Debug.LogFormat("Facebook userId: {0}", accessToken.UserId);
                Debug.Log("Permissions:");
                accessToken.Permissions.ForEach(perm => { Debug.Log(perm); });
                SendSocialLoginCommand();

                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else
            {
                Debug.Log("User cancelled login");
                if (onError != null)
                {
                    onError();
                }
            }
        }

        private static void SendSocialLoginCommand()
        {
            // CurrentAccessToken is read without a null check; both callers reach this only while
            // FB.IsLoggedIn is true.
            string token = AccessToken.CurrentAccessToken.TokenString;
            string userId = AccessToken.CurrentAccessToken.UserId;

            SocialCredentials credentials = new SocialCredentials(SocialNetwork.Facebook, new SocialDetails(userId).WithPayload(token));
            GameInstances.commandsManager.SocialLogin(credentials, null);
        }

        public static void GetFriendsPlayingThisGame(Action<List<SocialFriend>> callback)
        {
            // When logged out the callback is never invoked, so a caller waiting on it gets no
            // answer.
            if (!global::Facebook.Unity.FB.IsLoggedIn)
            {
                return;
            }

            // These are exactly the fields that CreateSocialFriend reads back: id, name and a
            // 100x100 picture.
            string fieldsString = "id,name,picture.type(large).width(100).height(100)";

            global::Facebook.Unity.FB.API("me/friends?fields=" + fieldsString, HttpMethod.GET, delegate (IGraphResult result) {
                JSONNode json = JSONNode.Parse(result.RawResult);
                JSONArray friendsJsonArray = json["data"].AsArray;
                List<SocialFriend> socialFriends = new List<SocialFriend>();
                // Each entry in "data" becomes one SocialFriend, and an empty array gives an empty
                // list.
                socialFriends.AddRange(from JSONNode jsonFriend in friendsJsonArray select CreateSocialFriend(jsonFriend));
                callback(socialFriends);
            });
        }

        public static void GetFriend(string socialId, Action<SocialFriend> callback)
        {
            if (!global::Facebook.Unity.FB.IsLoggedIn)
            {
                return;
            }

            string fieldsString = "id,name,picture.type(large).width(100).height(100)";
            // For example, socialId "123" gives the URL
            // "123?fields=id,name,picture.type(large).width(100).height(100)".
            string url = string.Format("{0}?fields={1}", socialId, fieldsString);

            global::Facebook.Unity.FB.API(url, HttpMethod.GET, delegate(IGraphResult result)
            {
                JSONNode json = JSONNode.Parse(result.RawResult);
                callback(CreateSocialFriend(json));
            });
        }

        private static SocialFriend CreateSocialFriend(JSONNode json)
        {
            // The picture field comes back nested as picture.data.url.
            JSONNode picture = json["picture"]["data"];
            return new SocialFriend(json["id"], json["name"], SocialNetwork.Facebook, picture["url"]);
        }

        public static IEnumerator DownloadOrCreateThumbnail(SocialFriend friend, Action<Texture2D> callback)
        {
            // The callback runs only when the URL is non-empty and the download succeeds;
            // otherwise the coroutine ends without calling it.
            if (!string.IsNullOrEmpty(friend.ThumbnailUrl))
            {
                ImageDownloader imageDownloaderAndCache = new ImageDownloader();
                imageDownloaderAndCache.Download(friend.ThumbnailUrl);
                // WaitUntil checks its predicate once per frame, so each check also advances the
                // download by one Update call.
                yield return new WaitUntil(() => IsImageDownloadComplete(imageDownloaderAndCache));

                if (imageDownloaderAndCache.IsOk)
                {
                    callback(imageDownloaderAndCache.Image);
                }
                imageDownloaderAndCache = null;
            }
            else
            {
                yield return null;
            }
        }

        private static bool IsImageDownloadComplete(ImageDownloader imageDownloader)
        {
            imageDownloader.Update();
            return imageDownloader.IsDone;
        }
    }
}
