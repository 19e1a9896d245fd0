/*
 * Plays the character's face animation: an emotion trigger taken from the dialogue info for a text
 * id, then a return to "default", plus a tween that shows or hides the face.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tweening;
using Garvotor.Utils;
using static Game.GameData.ChallengeDefinition;
using Game.Localization;
using Game.Logic.Gameplay.Constructor;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class GameplayCharacterEmotions : MonoBehaviour
    {
        const float TIME_SHOW_EMOTION = 0.4f;
        const float TIME_DISABLE_EMOTION_AUTOMATIC = 2.6f;

        public Animator CharacterFaceAnimator;
        public TweenRectPosition CharacterFaceAnim;

        /// <summary>
        /// Stopping coroutines cancels any pending trigger from an earlier call, so only the latest
        /// emotion runs its timing.
        /// </summary>
        public void AnimateEmotion(string tid)
        {
            DialogueCharacterInfo info = GameLocalizationManager.Instance.getDialogueInfo(tid, string.Empty);
            StopAllCoroutines();
            StartCoroutine(Animate(info.Animation));
        }

        /// <summary>
        /// The emotion trigger fires 0.4 seconds after the call, and "default" follows 2.6 seconds
        /// later, 3 seconds in total.
        /// </summary>
        IEnumerator Animate(string emotion)
        {
            yield return new WaitForSeconds(TIME_SHOW_EMOTION);
            CharacterFaceAnimator.SetTrigger(emotion);
            yield return new WaitForSeconds(TIME_DISABLE_EMOTION_AUTOMATIC);
            CharacterFaceAnimator.SetTrigger("default");
        }

        public void ShowFaceGameobject()
        {
            AnimateFaceGameobject(true);
        }

        public void HideFaceGameobject()
        {
            AnimateFaceGameobject(false);
        }

        void AnimateFaceGameobject(bool forward)
        {
            CharacterFaceAnim.Play(forward);
        }
    }
}
