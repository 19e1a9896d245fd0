/*
 * Tracks whether a pointer is pressed on this UI element, from press until release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI.Utils
{
    public class HitArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool IsMouseOver { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsMouseOver = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsMouseOver = false;
        }

        /// <summary>
        /// Cleared here because a release may never arrive while the object is disabled.
        /// </summary>
        private void OnDisable()
        {
            IsMouseOver = false;
        }
    }
}
