/*
 * Fades the _GlitchIntensity shader value on a material from 1 down to 0 over Duration seconds,
 * using one coroutine. IsGlitching is true while that coroutine runs.
 */
using System.Collections;
using UnityEngine;

namespace Game.Logic.Gameplay.GameRules
{
    public class GlitchMaterialBehaviour : MonoBehaviour
    {
        private const string GLITCH_PROPERTY = "_GlitchIntensity";

        public Material GlitchMaterial;
        public float Duration = 0.3f;

        private Coroutine _glitch;

        public bool IsGlitching { get; private set; }

        public void DoGlitch()
        {
            // Stops the running fade first, so a new call restarts from full intensity and two
            // coroutines never write to the material at once.
            if (_glitch != null)
            {
                StopCoroutine(_glitch);
            }
            _glitch = StartCoroutine(Glitch());
        }

        private IEnumerator Glitch()
        {
            IsGlitching = true;
            float elapsed = 0f;
            // Intensity drops linearly with real frame time. A Duration of 0 or less skips the
            // loop.
            while (elapsed < Duration)
            {
                SetIntensity(1f - elapsed / Duration);
                elapsed += Time.deltaTime;
                yield return null;
            }
            // The last frame inside the loop can leave the value above 0, so this set ends the
            // effect at exactly 0.
            SetIntensity(0f);
            IsGlitching = false;
            _glitch = null;
        }

        private void SetIntensity(float intensity)
        {
            // With no material assigned, the timing and the IsGlitching flag still run.
            if (GlitchMaterial != null)
            {
                GlitchMaterial.SetFloat(GLITCH_PROPERTY, intensity);
            }
        }
    }
}
