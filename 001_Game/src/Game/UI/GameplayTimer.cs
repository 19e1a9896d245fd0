/*
 * Wraps a TimerProgress, forwards update, pause and alert calls to it, and slides its own object
 * vertically between the hidden and shown positions. Initialize must be called first. The show and
 * hide calls only act in the RANDOM, TUTORIAL and DAILY_REWARD modes, so in other modes, including
 * STORY, the timer never moves.
 */
using UnityEngine;
using Game.GameData;
using Game.Logic.Gameplay;
using TMPro;
using TweenPosition = Garvotor.Tweening.TweenPosition;

namespace Game.UI
{
    public class GameplayTimer : MonoBehaviour
    {
        public TweenPosition TimerPositionTween;
        bool _initialized;
        bool _shouldShowTimer;
        public TimerProgress TimerProgress;
        /// <summary>
        /// Local Y positions for the hidden and shown states.
        /// </summary>
        public float PositionHide = 1300;
        public float positionShown  = 837f;

        public void Initialize(ChallengeDefinition.GameMode modelType, GameplayData gameplayData)
        {
            TimerProgress.Initialize(gameplayData);

            // In any other mode, ShowTimer and HideTimer return immediately.
            _shouldShowTimer = modelType == ChallengeDefinition.GameMode.RANDOM || modelType == ChallengeDefinition.GameMode.TUTORIAL ||
                               modelType == ChallengeDefinition.GameMode.DAILY_REWARD;
        }

        public void ShowTimer(bool anim)
        {
            if (!_shouldShowTimer)
            {
                return;
            }
            AnimateTimer(anim, true, positionShown);
        }

        public void HideTimer(bool anim)
        {
            if (!_shouldShowTimer)
            {
                return;
            }
            AnimateTimer(anim, false, PositionHide);
        }

        /// <summary>
        /// The animated path always tweens between the hidden and shown positions, and forward
        /// picks the direction; positionY is used only for instant placement. For example,
        /// HideTimer(true) plays from 837 back to 1300.
        /// </summary>
        private void AnimateTimer(bool anim, bool forward, float positionY)
        {
            if (anim)
            {
                TimerPositionTween.From = Vector3.up * PositionHide;
                TimerPositionTween.To = Vector3.up * positionShown;
                TimerPositionTween.Play(forward);
            }
            else
            {
                gameObject.transform.localPosition = new Vector3(0, positionY, 0);
            }
        }

        public void UpdateTimer()
        {
            TimerProgress.UpdateTimer();
        }

        public void PauseSetData(bool isPaused)
        {
            TimerProgress.Pause(isPaused);
        }
        

        public void SetAlertVisible(bool visible)
        {
            TimerProgress.SetAlertVisible(visible);
        }
    }
}
