/*
 * Button that calls its action once on press and then repeats it while held, after a delay.
 * Initialize sets the action. SetInteractable gates the action and keeps any Button on the object
 * in step.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.UI.Utils
{
    public class LongClickButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public float HoldDelay = 0.5f;
        public float RepeatInterval = 0.1f;

        private Action _onClick;
        private bool _interactable = true;
        private bool _pressed;
        private float _nextRepeat;

        public void Initialize(Action onClick)
        {
            _onClick = onClick;
        }

        public void SetInteractable(bool interactable)
        {
            _interactable = interactable;
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.interactable = interactable;
            }
            if (!interactable)
            {
                // Ends a hold in progress so that no repeat fires after disabling.
                _pressed = false;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_interactable)
            {
                return;
            }
            _pressed = true;
            // Uses unscaled time so repeats still run when the game's time scale is zero.
            _nextRepeat = Time.unscaledTime + HoldDelay;
            Click();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _pressed = false;
        }

        private void OnDisable()
        {
            _pressed = false;
        }

        private void Update()
        {
            if (_pressed && _interactable && Time.unscaledTime >= _nextRepeat)
            {
                // Example with defaults: clicks fire at 0, 0.5, 0.6 and 0.7 s. The next time is
                // counted from now, so a slow frame fires once, not in a burst.
                _nextRepeat = Time.unscaledTime + RepeatInterval;
                Click();
            }
        }

        private void Click()
        {
            if (_onClick != null)
            {
                _onClick();
            }
        }
    }
}
