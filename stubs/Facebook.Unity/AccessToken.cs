// Stand-in for the Facebook Unity SDK's Facebook.Unity.AccessToken: no one is logged in here, so there is no current token (FB SDK 7.x API; SDK stand-in, see README).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }
}
