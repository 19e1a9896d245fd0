// Stand-in for the Firebase Unity SDK's Firebase.Messaging (FirebaseMessaging and its event arguments): subscriptions are accepted; no push service runs here, so no token or message arrives (pre-2019 API; SDK stand-in, see README).
using System;

namespace Firebase.Messaging
{
    public sealed class FirebaseMessaging
    {
        private FirebaseMessaging() { }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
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
