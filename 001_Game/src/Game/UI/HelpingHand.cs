/*
 * Shows a tutorial pointer loaded from a prefab, but only when the helping-hand feature is
 * enabled. Create instantiates it and parents it under the given root or the UI front container.
 * Its scale is zero, so it stays hidden until the delay passes; then Update shows it and plays the
 * named animation. When it was created with a target, the pointer follows that target plus an
 * offset on every frame. Remove sets Removed and destroys the object.
 */
using UnityEngine;
using Garvotor.UI;
using Garvotor.Utils.Assets;
using Garvotor.Utils;
using Game.Facades;
using Game.Utils;

namespace Game.UI
{
    public class HelpingHand : MonoBehaviour
    {
        public Animator animator;

        public bool Removed { get { return _removed; } }

        private Transform _target;
        private Camera _cam;
        private float _delay;
        private float _elapsedTime;

        private bool _initialized;
        private bool _removed;

        private Vector3 _offset;
        private string _anim;

        private Camera _gameplayCam;

        /// <summary>
        /// Returns null when the feature is off, so callers must check the result. The position is
        /// local to the chosen parent and stays fixed, because no target is set.
        /// </summary>
        public static HelpingHand Create(string asset, string anim, Vector3 position, float delay = 0, Transform root = null)
        {
            if (AbstractFacade<FeatureService>.Instance.IsHelpingHandEnabled())
            {
                GameObject go = Instantiate<GameObject>(AssetsManager.LoadPrefab("Prefabs/Tutorial/" + asset));
                HelpingHand hand = go.GetComponent<HelpingHand>();

                hand.Init(anim, position, delay, root);

                return hand;
            }

            return null;
        }

        /// <summary>
        /// This variant follows the target: Update recomputes the position from the target and the
        /// offset on every frame.
        /// </summary>
        public static HelpingHand Create(string asset, string anim, Transform target, Vector3 offset, float delay = 0, Transform root = null)
        {
            if (AbstractFacade<FeatureService>.Instance.IsHelpingHandEnabled())
            {
                GameObject go = Instantiate<GameObject>(AssetsManager.LoadPrefab("Prefabs/Tutorial/" + asset));
                HelpingHand hand = go.GetComponent<HelpingHand>();

                hand.Init(anim, target, offset, delay, root);

                return hand;
            }

            return null;
        }

        private void Awake()
        {
            _cam = MonoBehaviourSingleton<UIManager>.Instance.mainContainer.GetComponentInChildren<Camera>();
            _removed = false;
        }

        private void Init(string anim, Vector3 position, float delay, Transform root)
        {
            transform.SetParent(root != null ? root : MonoBehaviourSingleton<UIManager>.Instance.frontContainer);

            // A zero scale keeps the hand invisible until Update sees that the delay has passed.
            transform.localScale = Vector3.zero;
            transform.localPosition = position;

            _delay = delay;
            _anim = anim;
            _initialized = true;
        }

        private void Init(string anim, Transform target, Vector3 offset, float delay, Transform root)
        {
            transform.SetParent(root != null ? root : MonoBehaviourSingleton<UIManager>.Instance.frontContainer);

            transform.localScale = Vector3.zero;

            _target = target;
            _offset = offset;
            _delay = delay;
            _anim = anim;
            _initialized = true;
        }

        private void Show(string anim)
        {
            transform.localScale = Vector3.one;
            Play(anim);
        }

        private void Update()
        {
            // Until one of the Init methods has run, no time is counted and nothing is shown.
            if (!_initialized) return;

            _elapsedTime += Time.deltaTime;


            // Once the delay has passed, Show is called again on every later frame, not just once.
            // Example: with a delay of 0.5 s at 60 fps, it first runs about 30 frames in.
            if (_delay <= _elapsedTime)
            {
                Show(_anim);
            }

            // Position-based hands stop here, so they keep the local position that Init gave them.
            if (_cam == null) return;
            if (_target == null) return;

            Vector3 pos;

            // A RectTransform target is already in UI space, so its world position is used
            // directly. Any other transform is projected to screen coordinates, using the main
            // camera when there is one and otherwise the UI camera.
            if (_target is RectTransform)
            {
                pos = _target.position + _offset;
            }
            else
            {
                Camera camera = Camera.main != null ? Camera.main : _cam;

                pos = camera.WorldToScreenPoint(_target.position + _offset);

            }

            // Keeps the hand's own depth, so only x and y follow the target.
            pos.z = transform.position.z;

            transform.position = pos;
        }

        private void Play(string animName)
        {
            animator.Play(animName);
        }

        /// <summary>
        /// Removed lets code that still holds this reference tell that the hand has been destroyed.
        /// </summary>
        public void Remove()
        {
            _removed = true;
            Destroy(gameObject);
        }
    }
}
