/*
 * Fades the platform's material alpha and shifts its render queue around the starting value. Start
 * caches the first child renderer's shared material and sets full opacity. SetAlpha skips repeats,
 * and both coroutines step alpha once per frame by linear interpolation. SetTransparent fades
 * between 0.2 and 1 over half a second. Show and Hide fade to 1 or 0 over 0.2 seconds, and Hide
 * deactivates the renderer's object at the end. _isTransparent is the shared guard for both pairs.
 */
using System.Collections;
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class PlatformController : MonoBehaviour
    {
        private const float TRANSPARENT = 0.2f;
        private const float NO_TRANSPARENT = 1f;
        
        private Material _material;
        private Renderer _renderer;
        private float _currentAlpha;
        private bool _isTransparent;
        private int _initialRenderQueue;

        public void Start()
        {
            _renderer = GetComponentInChildren<Renderer>();
            // Changes go to the shared material, so every renderer using that material changes
            // too.
            _material = _renderer.sharedMaterial;
            _initialRenderQueue = _material.renderQueue;
            // _currentAlpha starts at 0, so this first call is not skipped by the equality check.
            SetAlpha(NO_TRANSPARENT);
            _isTransparent = false;
        }

        public void SetAlpha(float alpha)
        {
            if(_currentAlpha == alpha)
                return;
                
            _currentAlpha = alpha;
		    Color color = _material.color;
		    color.a = alpha;
            _material.color = color;
            ReorderRenderQueue(alpha);
        }
        
        private void ReorderRenderQueue(float alpha)
        {
            // Alpha 0.2 puts the material one slot after its initial queue; alpha 1 puts it one
            // slot before.
            if(alpha <= 0.9f)
                _material.renderQueue = _initialRenderQueue + 1;
            else
                _material.renderQueue = _initialRenderQueue - 1;
        }
        
        public void SetTransparent(bool transparent)
        {
            if(_isTransparent == transparent)
                return;
            
            _isTransparent = transparent;
            StartCoroutine(SetAlpha(transparent? TRANSPARENT : NO_TRANSPARENT, 0.5f));
        }

        private IEnumerator SetAlpha(float alpha, float duration)
        {
            float startAlpha = _currentAlpha;
            float time = 0;

            // The last value set is Lerp at the last time not above duration, e.g. with 0.2-second
            // frames over 0.5 seconds the final t is 0.4/0.5 = 0.8.
            while(time <= duration)
            {
                SetAlpha(Mathf.Lerp(startAlpha, alpha, time/duration));
                time += Time.deltaTime;
                yield return null;
            }
        }

        public void Show()
        {
            if(!_isTransparent)
                return;

            _isTransparent = false;
            StartCoroutine(MakeVisible(true, TRANSPARENT));
        }

        public void Hide()
        {
            if(_isTransparent)
                return;
                
            _isTransparent = true;
            // TRANSPARENT (0.2) is passed here as the fade duration in seconds.
            StartCoroutine(MakeVisible(false, TRANSPARENT));
        }

        private IEnumerator MakeVisible(bool visible, float duration)
        {
            // Activated before the fade-in so the rising alpha can be seen.
            if(visible)
                _renderer.gameObject.SetActive(true);

            float startAlpha = _currentAlpha;
            float time = 0;

            while(time <= duration)
            {
                SetAlpha(Mathf.Lerp(startAlpha, visible? 1 : 0, time/duration));
                time += Time.deltaTime;
                yield return null;
            }

            if(!visible)
                _renderer.gameObject.SetActive(false);
        }
    }
}
