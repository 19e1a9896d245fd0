/*
 * Wraps a GameObject so tasks can find it by id and drive it. The constructor records the starting
 * local scale and registers the wrapper with GameTaskTriggersManager under ComponentId. Tasks then
 * fetch it to play or stop its tweens, show, hide or pulse it, or simulate a tap. OnDestroy has to
 * be called to drop the registration, and CancelAnimations restores the scale captured at
 * construction.
 */
using UnityEngine;
using Garvotor.Tweening;
using System;

namespace Game.TaskTriggers
{
    public class BaseAnimable : IAnimableComponent
    {
        private bool _registered;
        private string _id;
        private Vector3 _initialScale;
        private GameObject _gameObject;
        private Action _onTap;

        public BaseAnimable(GameObject gameObject, string id, Action onTap)
        {
            _id = id;
            _gameObject = gameObject;
            _onTap = onTap;
            // Captured before any pulse, so CancelAnimations can undo the scaling that DoAnimation
            // applies.
            _initialScale = GetGameObject().transform.localScale;
            RegisterComponent();
        }

        public GameObject GetGameObject()
        {
            return _gameObject;
        }

        public void RunTweens(bool forward = true, Action onComplete = null)
        {
            Tweener[] tweeners = GetGameObject().GetComponentsInChildren<Tweener>();
            foreach(Tweener tweener in tweeners)
            {
                // Every tweener on the object and its active children gets the same onComplete, so
                // with several tweeners the callback is attached to each of them. A null
                // onComplete leaves their existing onFinished untouched.
                if(onComplete != null)
                {
                     tweener.onFinished = onComplete;
                }
                tweener.Play(forward);
            }
        }

        public void StopTweens()
        {
            Tweener[] tweeners = GetGameObject().GetComponentsInChildren<Tweener>();
            foreach (Tweener tweener in tweeners)
            {
                tweener.enabled = false;
            }
        }

        public void OnDestroy()
        {
            UnregisterComponent();
        }

        
        public string ComponentId
        {
            get
            {
                // Falls back to the GameObject name when no id was given. The key is worked out
                // again on every read, both at registration and at unregistration.
                if (string.IsNullOrEmpty(_id))
                {
                    return _gameObject.name;
                }

                return _id;
            }
        }

        public void RegisterComponent()
        {
            if (!_registered)
            {
                _registered = true;
                GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(ComponentId, this);
            }
        }

        public void UnregisterComponent()
        {
            if(_registered && GameTaskTriggersManager.GetInstance()!=null)
            {
                _registered = false;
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
                _gameObject.SetActive(false);
            }
            else if(animId=="show")
            {
                CancelAnimations();
                _gameObject.SetActive(true);
            }
            else
            {
                // Any id other than none, hide or show starts a pulse. Scale is first forced to
                // one, so the target is 1.2 on each axis whatever the initial scale: an object
                // created at scale 2 is tweened toward 1.2, not 2.4.
                _gameObject.transform.localScale = Vector3.one;
                TweenScale.Begin(_gameObject, 0.5f, _gameObject.transform.localScale * 1.2f).SetPlayStyle(Tweener.Style.PingPong);
            }
        }

        public void CancelAnimations()
        {
            StopTweens();
            _gameObject.transform.localScale = _initialScale;
        }

        public void OnTap()
        {
            if(_onTap != null)
            {
                _onTap.Invoke();
            }

            // After the callback, a Button on the same object has its onClick listeners invoked
            // directly, so a scripted tap acts like a real press.
            UnityEngine.UI.Button b = _gameObject.GetComponent<UnityEngine.UI.Button>();
            if (b != null)
            {
                b.onClick.Invoke();
            }
        }
    }
}
