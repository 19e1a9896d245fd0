/*
 * Static helpers for building request URLs, classifying HTTP status codes and checking device
 * reachability through Unity's Application.
 */
using System;
using UnityEngine;

namespace Game.Utils.Http
{
    public static class HttpUtils
    {
        public static string AppendPath(string url, string path)
        {
            if (string.IsNullOrEmpty(path)) return url;
            if (string.IsNullOrEmpty(url)) return path;
            // Exactly one slash joins the two parts, so "api/" and "/users" give "api/users"; if
            // either part is empty, the other is returned unchanged.
            return url.TrimEnd('/') + "/" + path.TrimStart('/');
        }

        public static string AddQueryParameter(string url, string name, string value)
        {
            // Any "?" already in the url means a query has started, so the new pair is joined with
            // "&"; a null value is sent as an empty value.
            var separator = url.Contains("?") ? "&" : "?";
            return url + separator + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? string.Empty);
        }

        public static bool IsSuccessCode(int statusCode)
        {
            return statusCode >= 200 && statusCode < 300;
        }

        public static bool IsConnectionErrorCode(int statusCode)
        {
            return statusCode <= 0 || statusCode == 408 || statusCode == 504;
        }

        public static bool HasInternet()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
