/*
 * Base touch component that converts centimetre distances into pixel thresholds from the screen
 * DPI and scales a touch's movement to the current frame time.
 */
using UnityEngine;

namespace Garvotor.Utils
{
	public class Draggable:MonoBehaviour
	{
		public Draggable()
		{
		}

		protected virtual void InitializeScrollParameters ()
        {

			// Screen DPI below 300 counts as 300, which also covers devices that report 0; at 300
			// DPI the initial threshold is 0.15 × 300 / 2.54 ≈ 17.7, truncated to 17 pixels.
			DragThreshold = (int)(dragThresholdCM * (Mathf.Max(Screen.dpi,300) / inchToCm));

            InitialDragThreshold = (int)(initialDragThresholdCM * (Mathf.Max(Screen.dpi,300) / inchToCm));

            Debug.LogFormat("Device DPI {0} - res {1}-{2} - DragThreshold: {3}",
	            Screen.dpi, Screen.width, Screen.height, DragThreshold);
        }

        protected float DragThreshold;
        protected float InitialDragThreshold;
        protected float dragThresholdCM = 0.0005f;
        protected float initialDragThresholdCM = 0.15f;
        protected float inchToCm = 2.54f;
        
        protected Vector2 initialTapPosition;
        protected bool isTouching;
		protected bool isDragging;


        protected Vector2 NormalizePosition (Touch touch)
        {
            // Scales the touch's own movement interval to the frame time: 10 pixels over 0.032 s
            // with a 0.016 s frame gives 5 pixels, and a zero touch interval falls back to a scale
            // of 1.
            float scale = Time.deltaTime / touch.deltaTime;
            if (float.IsNaN (scale) || float.IsInfinity (scale)) {
                scale = 1;
            }

	        return touch.deltaPosition * scale;
        }



	}
}
