/*
 * Scales the event system's drag threshold with screen density, keeping the prior value so it can
 * be restored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{
    [RequireComponent(typeof(EventSystem))]
    public class PixelDragThreshold : MonoBehaviour
    {
        private const float ReferenceDpi = 160f;

        public int threshold = 5;

        private int previousThreshold;

        private void Awake()
        {
            // Read before any change, so SetPrevPixelDragThreshold restores the scene's own
            // setting.
            previousThreshold = GetComponent<EventSystem>().pixelDragThreshold;
            ResetPixelDragThreshold();
        }

        public void ResetPixelDragThreshold()
        {
            // Example: 5 at 480 dpi gives 15 pixels. A reported dpi of 0 gives 0.
            GetComponent<EventSystem>().pixelDragThreshold = Mathf.RoundToInt(threshold * Screen.dpi / ReferenceDpi);
        }

        public void SetPrevPixelDragThreshold()
        {
            GetComponent<EventSystem>().pixelDragThreshold = previousThreshold;
        }
    }
}
