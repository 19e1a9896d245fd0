// Stand-in for Unity's UnityEngine.Social: no platform is signed in here, so the local user stays unauthenticated (engine stand-in; see README).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser s_LocalUser = new SignedOutUser();

        public static ILocalUser localUser => s_LocalUser;

        sealed class SignedOutUser : ILocalUser
        {
            public string userName => string.Empty;
            public string id => string.Empty;
            public bool isFriend => false;
            public UserState state => UserState.Offline;
            public Texture2D image => null;
            public IUserProfile[] friends => new IUserProfile[0];
            public bool authenticated => false;
            public bool underage => false;

            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
            public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "No social platform is available.");
            public void LoadFriends(Action<bool> callback) => callback?.Invoke(false);
        }
    }
}
