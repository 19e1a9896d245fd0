/*
 * Turns a set of glitch effect components on or off to match EnableGlitch, doing work only when
 * the flag changes.
 */
using UnityEngine;

namespace Game.UI
{
    public class CameraGlitchController : MonoBehaviour
    {
        public Behaviour[] GlitchEffects;

        public bool EnableGlitch { get; set; }
        public bool GlitchEnabled { get; private set; }

        private void Update()
        {
            if (EnableGlitch == GlitchEnabled)
            {
                return;
            }
            // Recorded even when no effects are assigned, so effects added later wait for the next
            // flag change.
            GlitchEnabled = EnableGlitch;
            if (GlitchEffects == null)
            {
                return;
            }
            foreach (var effect in GlitchEffects)
            {
                if (effect != null)
                {
                    effect.enabled = GlitchEnabled;
                }
            }
        }
    }
}
