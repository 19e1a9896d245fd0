/*
 * Base class for sub-screens that open and close with an animation. Awake hides the object. Open
 * lazily runs OnInit once, shows the object and starts the subclass's open animation. Close starts
 * the close animation, guarded against re-entry. Subclasses must call oOpenMenuTweenCompleted or
 * onCloseMenuTweenCompleted when their animation ends. Those calls fire the stored callbacks and,
 * on close, hide the object and clear the closing flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class MainSubScreen : MonoBehaviour
    {
        public Button closeButton;

        protected bool initialized = false;
        private Action closeCallback;
        private Action openCallback;
        public bool IsActive { get; protected set; }

        protected bool isClosing = false;

        /// <summary>
        /// Subscribes the close button and hides itself before the subclass hook, so subclasses can
        /// rely on starting inactive.
        /// </summary>
        private void Awake()
        {
            closeButton.onClick.AddListener(onCloseButtonClick);
            IsActive = false;
            gameObject.SetActive(false);
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnInit()
        {
            initialized = true;
        }

        protected virtual void onCloseButtonClick()
        {
            Close();
        }

        /// <summary>
        /// Only one open callback is stored, so a second Open before completion replaces it.
        /// </summary>
        public virtual void Open(Action callback = null)
        {
            if (!initialized)
            {
                OnInit();
            }

            openCallback = callback;
            IsActive = true;
            gameObject.SetActive(true);
            StartOpenAnimation();
        }

        protected virtual void StartOpenAnimation()
        {
        }

        protected void oOpenMenuTweenCompleted()
        {
            if (openCallback != null)
            {
                openCallback();
            }
        }

        /// <summary>
        /// While a close is in progress, further Close calls are ignored along with their
        /// callbacks.
        /// </summary>
        public virtual void Close(Action callback = null)
        {
            if (!isClosing)
            {
                isClosing = true;
                closeCallback = callback;
                StartCloseAnimation();
            }
        }

        protected virtual void StartCloseAnimation()
        {
        }

        protected void onCloseMenuTweenCompleted()
        {
            isClosing = false;
            IsActive = false;
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }

            if (closeCallback != null)
            {
                closeCallback();
            }
        }

        public virtual string Name
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Clearing the flag makes the next Open run OnInit again.
        /// </summary>
        public virtual void Destroy()
        {
            initialized = false;
        }
    }
}
