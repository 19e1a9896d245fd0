// Stand-in for the Firebase Unity SDK's Firebase.Messaging (FirebaseMessaging and its event arguments): as on a device, once the app has set up
// messaging, each handler subscribed to TokenReceived gets this install's registration token on a following frame; no push message arrives here (pre-2019 API; SDK stand-in, see README).
using System;
using UnityStandIn;

namespace Firebase.Messaging
{
    public sealed class FirebaseMessaging
    {
        private static readonly string registrationToken = "stand-in-fcm-" + Guid.NewGuid().ToString("N");

        private FirebaseMessaging() { }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { SdkCallbacks.NextFrame(() => value(null, new TokenReceivedEventArgs(registrationToken))); }
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage msg)
        {
            Message = msg;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public sealed class FirebaseMessage
    {
        public string From { get; internal set; }
    }
}
