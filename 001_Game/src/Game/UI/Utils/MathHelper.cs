/*
 * Converts a touch's per-frame movement into screen fractions, e.g. 54 px on a 1080-wide screen
 * gives 0.05.
 */
using UnityEngine;

namespace Game.UI.Utils
{
    public static class MathHelper
    {
        public static Vector2 NormalizePosition(Touch touch)
        {
            return new Vector2(touch.deltaPosition.x / Screen.width, touch.deltaPosition.y / Screen.height);
        }
    }
}
