/*
 * Renders a camera once into an off-screen buffer and copies the pixels into a new RGB texture,
 * which the caller then owns.
 */
using UnityEngine;

namespace Game.UI.Utils
{
    public static class ScreenshotUtils
    {
        public static Texture2D RTImage(Camera camera, int width, int height)
        {
            var renderTexture = new RenderTexture(width, height, 24);
            var previousTarget = camera.targetTexture;
            var previousActive = RenderTexture.active;
            camera.targetTexture = renderTexture;
            RenderTexture.active = renderTexture;
            camera.Render();
            var image = new Texture2D(width, height, TextureFormat.RGB24, false);
            // Reads from RenderTexture.active, which is why it was pointed at the buffer first.
            image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            image.Apply();
            // Restores both targets so that the camera and later reads behave as before.
            camera.targetTexture = previousTarget;
            RenderTexture.active = previousActive;
            Object.Destroy(renderTexture);
            return image;
        }
    }
}
