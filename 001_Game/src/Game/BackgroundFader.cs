/*
 * Applies a two-color gradient to a background renderer's material and remembers the colors it
 * last set.
 */
using UnityEngine;

namespace Game
{
    public class BackgroundFader : MonoBehaviour
    {
        public Renderer Background;

        public Color TopColor { get; private set; }
        public Color BottomColor { get; private set; }

        public void UpdateColor(Color topColor, Color bottomColor)
        {
            TopColor = topColor;
            BottomColor = bottomColor;
            // Falls back to this object's own Renderer; if neither exists, only the properties
            // change.
            var background = Background != null ? Background : GetComponent<Renderer>();
            if (background != null)
            {
                // Renderer.material creates a per-renderer material instance, so other renderers
                // sharing the material are not recolored.
                background.material.SetColor("_Color2", topColor);
                background.material.SetColor("_Color", bottomColor);
            }
        }
    }
}
