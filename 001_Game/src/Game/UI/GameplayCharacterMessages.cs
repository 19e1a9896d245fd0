/*
 * Shows the character's dialogue text in a right or wrong colour and slides a mask tween in and
 * out. It keeps IsMessageActive up to date, and GameplayCharacter checks that flag before showing
 * new lines.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tweening;
using Garvotor.Utils;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class GameplayCharacterMessages : MonoBehaviour
    {
        const float TIME_HIDE_MESSAGE_AUTOMATIC = 3f;

        public TextMeshProUGUI Dialogues;

        public TweenRectPosition MaskAnimationTween;

        public TextColorGameplayState TextColorsState;

        /// <summary>
        /// True from the moment a message slides in until the hide tween's Duration has passed.
        /// </summary>
        [HideInInspector]
        public bool IsMessageActive;

        public void ShowAndAnimateMessage(string msg, bool isRight, float timerToHide = TIME_HIDE_MESSAGE_AUTOMATIC)
        {
            Dialogues.color = isRight ? TextColorsState.RightColor : TextColorsState.WrongColor;
            Dialogues.text = msg;
            AnimateMessage(true, timerToHide);
        }

        public void HideMessage()
        {
            AnimateMessage(false, 0f);
        }
        
        /// <summary>
        /// Restarting the coroutine cancels the pending auto-hide of the previous message.
        /// </summary>
        void AnimateMessage(bool active, float timeToHide)
        {
            StopAllCoroutines();
            StartCoroutine(ShowAndHideAutomatic(active, timeToHide));
        }

        /// <summary>
        /// When hiding directly, only the out tween runs. IsMessageActive clears after Duration, so
        /// a shown message stays active for timeToHideAutomatic plus the tween's Duration.
        /// </summary>
        IEnumerator ShowAndHideAutomatic(bool active, float timeToHideAutomatic)
        {
            if (active)
            {
                MaskAnimationTween.Play(true);
                IsMessageActive = true;
                yield return new WaitForSeconds(timeToHideAutomatic);
            }
            
            MaskAnimationTween.Play(false);
            yield return new WaitForSeconds(MaskAnimationTween.Duration);
            IsMessageActive = false;
        }
    }
}
