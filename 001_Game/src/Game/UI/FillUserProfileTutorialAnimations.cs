/*
 * Runs the profile popup's intro. Given the popup, it hooks each animator's AnimFinished event to
 * the popup method that unlocks the matching control. A coroutine then enables the animations at
 * 0.5 s intervals: the name, the gender and avatar choices, the age scroll, and the OK button. The
 * confirm button becomes interactable only when the OK animation finishes.
 */
using System.Collections;
using Game.Utils;
using UnityEngine;

namespace Game.UI
{
    public class FillUserProfileTutorialAnimations : MonoBehaviour 
    {
        private FillUserProfilePopup _fillUserProfilePopup;
        
        public Animator EnterNameAnimation;
        public Animator ToggleGenderAnimation;
        public Animator ToggleGenderIdAnimation;
        public Animator OkBtn;

        public void StartAnimations(FillUserProfilePopup _popup)
        {
            _fillUserProfilePopup = _popup;
            SetAnimationsEvents();
            StartCoroutine(StartAnimation());
        }

        private void SetAnimationsEvents()
        {
            // The events are hooked before the coroutine enables any animator, so a finish event
            // cannot fire before its action is attached.
            ToggleGenderAnimation.gameObject.GetComponent<AnimationEventListener>().AddAction("AnimFinished", _fillUserProfilePopup.InitGenderToggles);
            ToggleGenderIdAnimation.gameObject.GetComponent<AnimationEventListener>().AddAction("AnimFinished", _fillUserProfilePopup.InitGenderIdsToggles);
            OkBtn.gameObject.GetComponent<AnimationEventListener>().AddAction("AnimFinished", _fillUserProfilePopup.TurnOnConfirmationBtn);
        }
        
        private IEnumerator StartAnimation()
        {
            const float WAIT_TIME = 0.5f;
            yield return new WaitForSeconds(WAIT_TIME);
            TurnOnAnimators(EnterNameAnimation);
            
            yield return new WaitForSeconds(WAIT_TIME);
            TurnOnAnimators(ToggleGenderIdAnimation, ToggleGenderAnimation);

            yield return new WaitForSeconds(WAIT_TIME);
            _fillUserProfilePopup.ageContainer.StartScrollAnimation();
            
            yield return new WaitForSeconds(WAIT_TIME);
            TurnOnAnimators(OkBtn);
        }

        private void TurnOnAnimators(params Animator[] animators)
        {
            foreach (var animator in animators)
            {
                animator.enabled = true;
            }
        }

        private void OnDisable()
        {
            // Disabling the object stops any pending step; running the sequence again requires
            // another StartAnimations call.
            StopAllCoroutines();
        }
    }
}
