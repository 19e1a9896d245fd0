/*
 * A UI component that task triggers can find by id and animate. Awake records the starting scale
 * and, unless ManualRegister is set, registers the component with GameTaskTriggersManager under
 * ComponentId; OnDestroy unregisters it. DoAnimation maps an animation id to cancelling, hiding,
 * showing or a scale pulse. OnTap forwards a simulated tap to a Button on the same object.
 */
using System;
using Garvotor.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.TaskTriggers
{
    public class BaseAnimableComponent : MonoBehaviour, IAnimableComponent
    {
        private bool registered;
        public string Id = string.Empty;
        public bool ManualRegister;

        private Vector3 initialScale;

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public void RunTweens(bool forward = true, Action onComplete = null)
        {
            // Every Tweener on this object and its children is played, and each gets the same
            // onComplete. A null onComplete leaves the existing callbacks in place.
            var tweens = GetComponentsInChildren<Tweener>();
            foreach (var tween in tweens)
            {
                if (onComplete != null)
                {
                    tween.onFinished = onComplete;
                }
                tween.Play(forward);
            }
        }

        public void StopTweens()
        {
            var tweens = GetComponentsInChildren<Tweener>();
            foreach (var tween in tweens)
            {
                // Disabling stops the tweens without restoring scale; CancelAnimations restores
                // initialScale afterwards.
                tween.enabled = false;
            }
        }

        private void Awake()
        {
            initialScale = transform.localScale;

            if (!ManualRegister)
            {
                RegisterComponent();
            }
        }

        private void OnDestroy()
        {
            UnregisterComponent();
        }

        public string ComponentId
        {
            get
            {
                // Falls back to the GameObject name. The id is recomputed on each call, so
                // unregistration uses whatever Id holds at that time.
                if (string.IsNullOrEmpty(Id))
                {
                    return gameObject.name;
                }

                return Id;
            }
        }

        public void RegisterComponent(string id)
        {
            Id = id;
            RegisterComponent();
        }

        public void RegisterComponent()
        {
            // The flag makes repeated calls do nothing, so calling RegisterComponent(id) after
            // auto-registration changes Id without registering the new key.
            if (!registered)
            {
                registered = true;
                GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(ComponentId, this);
            }
        }

        public void UnregisterComponent()
        {
            // Skips when GetInstance returns null, as its cast does when the singleton is not a
            // GameTaskTriggersManager.
            if (registered && GameTaskTriggersManager.GetInstance() != null)
            {
                registered = false;
                GameTaskTriggersManager.GetInstance().UnregisterAnimableComponent(ComponentId);
            }
        }

        public void DoAnimation(string animId)
        {
            if (animId == "none")
            {
                CancelAnimations();
            }
            else if (animId == "hide")
            {
                CancelAnimations();
                gameObject.SetActive(false);
            }
            else if (animId == "show")
            {
                CancelAnimations();
                gameObject.SetActive(true);
            }
            else
            {
                //needed in case we are pulsing before the first pulse comes to an end
                gameObject.transform.localScale = Vector3.one;
                // Any other id starts a pulse: scale goes from one toward 1.2 in 0.5 s, played
                // ping-pong. The pulse starts from one rather than from initialScale.
                TweenScale.Begin(gameObject, 0.5f, transform.localScale * 1.2f).SetPlayStyle(Tweener.Style.PingPong);
            }
        }

        public void CancelAnimations()
        {
            StopTweens();
            transform.localScale = initialScale;
        }

        public void OnTap()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.Invoke();
            }
        }
    }
}
