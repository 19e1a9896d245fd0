/*
 * Editor provider that logs the dialog texts to the console instead of showing a dialog, gated by
 * a call counter. A skipped call increments the counter, and a logged call resets it.
 */
using Garvotor.AppRater.Configuration;
using UnityEngine;

namespace Garvotor.AppRater.Domain.Providers
{
    public class AppRaterEditor : IAppRaterProvider
    {
        public AppRaterEditor()
        {

        }

        private int _currentAttempts;
        private int _attemptToShow;

        public void Configure( string appId, int attemptsToShow )
        {
            Debug.Log("Editor App Rater Configured");
            _attemptToShow = attemptsToShow;
        }

        public void ShowWith( AppRaterData data )
        {
            if (!ShouldShowAppRater())
            {
                IncrementAttempts();
                return;
            }

            ResetAttempts();
            Debug.Log("Showing App rater with: ");
            Debug.Log("Title: " + data.Title);
            Debug.Log("Message: " + data.Message);
            Debug.Log("RateNowLabel: " + data.RateNowLabel);
            Debug.Log("RateLaterLabel: " + data.RateLaterLabel);
            Debug.Log("NotNowLabel: " + data.NotNowLabel);
        }

        private void ResetAttempts()
        {
            _currentAttempts = 0;
        }

        private void IncrementAttempts()
        {
            _currentAttempts++;
        }

        private bool ShouldShowAppRater()
        {
            // With attemptsToShow 3, calls one and two fail (0, then 1, against 2) and count up;
            // call three passes at 2 and resets, so every third call logs. A value of 0 or 1 logs
            // every call.
            return _currentAttempts >= (_attemptToShow-1);
        }
    }
}
