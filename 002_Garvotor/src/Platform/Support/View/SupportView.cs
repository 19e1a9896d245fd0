/*
 * Builds a support page URL from a host plus app and user query values, and opens it with Unity's
 * Application.OpenURL; Url is recomputed on every read.
 */
using System;
using UnityEngine;

namespace Garvotor.Platform.Support.View
{
    public class SupportView
    {
        private readonly string host;
        private readonly string appName;
        private readonly string appVersion;
        private readonly string userId;
        private readonly string userName;
        private readonly string typeId;

        public SupportView(string host, string appName, string appVersion, string userId, string userName, string typeId)
        {
            this.host = host;
            this.appName = appName;
            this.appVersion = appVersion;
            this.userId = userId;
            this.userName = userName;
            this.typeId = typeId;
        }

        public string Url
        {
            get
            {
                // The host is inserted unescaped and must already contain any path, while the
                // other five values are percent-encoded, so a user name "A B" becomes A%20B.
                return string.Format("{0}?app={1}&version={2}&userId={3}&userName={4}&type={5}", host,
                    Escape(appName), Escape(appVersion), Escape(userId), Escape(userName), Escape(typeId));
            }
        }

        public void Open()
        {
            Application.OpenURL(Url);
        }

        private static string Escape(string value)
        {
            // Null becomes an empty parameter value instead of making EscapeDataString throw.
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
