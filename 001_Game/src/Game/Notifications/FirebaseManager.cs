/*
 * Connects Firebase Cloud Messaging to the game. Initialize checks Firebase dependencies and only
 * then subscribes to the token and message events, logging and skipping on any failure. Each new
 * registration token is cached in Token and broadcast through TokenChanged when it differs from
 * the cached one. Received messages are only logged.
 */
using Garvotor.Utils;
using Firebase;
using Firebase.Messaging;
using System;
using UnityEngine;

namespace Game.Notifications
{
    public class FirebaseManager : MonoBehaviourSingleton<FirebaseManager>
    {
        public event Action<String> TokenChanged;

        public String Token { get; private set; }

        /// <summary>
        /// Stays false until the first token arrives, and stays false for good when initialization
        /// was skipped.
        /// </summary>
        public bool IsTokenAvailable {
            get
            {
                return !String.IsNullOrEmpty(Token);
            }
        }

        protected override void Initialize()
        {
            try 
            {
                // CheckDependencies runs synchronously. Any status other than Available leaves the
                // handlers unsubscribed, so Token stays null and TokenChanged never fires.
                DependencyStatus dependencyStatus = FirebaseApp.CheckDependencies();

                if (dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogErrorFormat("Skipping firebase initialization. Dependencies status: {0}", dependencyStatus);
                }
            }
            catch (Exception exception)
            {
                Debug.LogErrorFormat("Skipping firebase initialization. Exception: {0}", exception.Message);
                Debug.LogException(exception);
            }
        }

        private void InitializeFirebase()
        {
            try
            {
                FirebaseMessaging.TokenReceived += OnTokenReceived;
                FirebaseMessaging.MessageReceived += OnMessageReceived;
            }
            catch (Exception exception)
            {
                Debug.LogErrorFormat("Skipping firebase initialization. Exception: {0}", exception.Message);
                Debug.LogException(exception);
            }
        }

        void OnTokenReceived(object sender, TokenReceivedEventArgs args)
        {
            Debug.Log("FirebaseManager.OnTokenReceived(): Received Registration Token");
            // A repeated delivery of the same token is ignored, so subscribers such as device
            // registration run once per distinct token.
            if (Token != args.Token) {
                Token = args.Token;
                if (TokenChanged != null) {
                    TokenChanged(args.Token);
                }
            }
        }

        void OnMessageReceived(object sender, MessageReceivedEventArgs args)
        {
            Debug.Log("FirebaseManager.OnMessageReceived(): Received a new message from: " + args.Message.From);
        }
    }
}
