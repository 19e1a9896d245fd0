/*
 * Shows the gameplay clock as "mm:ss" text: it counts down from the time limit, or up from the
 * elapsed time, and it switches the background sprite and scale pulse when the alert is on.
 * Initialize must run before UpdateTimer because it stores the GameplayData that every update
 * reads. Initialize also selects the descending mode. SetAlertVisible records the alert state in
 * _isEnding, and Pause reads that state when unpausing to decide whether the pulse resumes.
 */
using System;
using Game.Logic.Gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TweenScale = Garvotor.Tweening.TweenScale;

namespace Game.UI
{
    public class DefaultTimerProgress : TimerProgress
    {
        private bool _ascendingTime;
        public TextMeshProUGUI TimeTxt;
        public TweenScale TimerScaleTween;
        public Image BackIcon;
        public Sprite NormalSprite, AlertSprite;

        private TimeSpan _timeRemaining;
        private TimeSpan _elapsedTime;

        /// <summary>
        /// Remembered alert state, so that resuming from pause restarts the scale pulse only if the
        /// alert was on.
        /// </summary>
        private bool _isEnding;

        private GameplayData _gameplayData;

        public override void Initialize(GameplayData gameplayData)
        {
            TimeTxt.text = string.Empty;
            _gameplayData = gameplayData;
            _ascendingTime = false;
            UpdateTimerBackground();
        }

        public override void SetAlertVisible(bool visible)
        {
            _isEnding = visible;
            TimerScaleTween.enabled = _isEnding;
            UpdateTimerBackground();
        }

        public override void Pause(bool isPaused)
        {
            if (isPaused)
            {
                // The scale is reset to one so the text does not freeze mid-pulse while the tween
                // is disabled.
                TimeTxt.transform.localScale = Vector3.one;
                TimerScaleTween.enabled = false;
            }
            else
            {
                TimerScaleTween.enabled = _isEnding;
                if (!_isEnding)
                {
                    TimeTxt.transform.localScale = Vector3.one;
                }
            }
        }

        public override void UpdateTimer()
        {
            if (_ascendingTime)
            {
                UpdateAscendingTime();
            }
            else
            {
                UpdateDescendingTime();
            }
        }

        private void UpdateDescendingTime()
        {
            // Example: a TimeLimit of 90 and a TotalElapsedTime of 25 give 65 seconds, shown as
            // "01:05". Only the Minutes and Seconds components are printed, so hours are not
            // shown.
            _timeRemaining = TimeSpan.FromSeconds(_gameplayData.TimeLimit - _gameplayData.TotalElapsedTime);

            TimeTxt.text = String.Format("{0:D2}:{1:D2}", _timeRemaining.Minutes, _timeRemaining.Seconds);
        }
        
        private void UpdateAscendingTime()
        {
            _elapsedTime = TimeSpan.FromSeconds(_gameplayData.CurrentElapsedTime);
            
            var predText = "<alpha=#FF>";
            // Under one minute, the minutes digits and colon are drawn with a faint TextMeshPro
            // alpha tag, and predText restores full alpha for the seconds; for example, 42 seconds
            // becomes "<alpha=#22>00:<alpha=#FF>42".
            var missing = _elapsedTime.Minutes > 0 ? string.Empty : "<alpha=#22>";

            TimeTxt.text = String.Format("{0}{1:D2}:{2}{3:D2}", missing, _elapsedTime.Minutes, predText, _elapsedTime.Seconds);
        }

        private void UpdateTimerBackground()
        {
            BackIcon.sprite = _isEnding ? AlertSprite : NormalSprite;
        }
    }
}
