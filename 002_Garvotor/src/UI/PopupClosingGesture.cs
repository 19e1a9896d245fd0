/*
 * Closes the parent popup with a CANCEL result when the first touch ends with a fast move in the
 * configured direction. Init must run before Update so the popup reference exists and the distance
 * threshold is set by the base class.
 */
using UnityEngine;
using Garvotor.Utils;


namespace Garvotor.UI
{
    public class PopupClosingGesture:Draggable
	{

        private UIPopup _parentPopup;
        private PopupClosingGestureType _gestureType;

        private float _initDragTime;


        public PopupClosingGesture()
		{
		}


        public void Init(UIPopup parentPopup, PopupClosingGestureType gestureType)
        {
            _parentPopup = parentPopup;
            _gestureType = gestureType;

            InitializeScrollParameters ();
            // The swipe needs ten times the base drag distance.
            DragThreshold *= 10;
        }


        void Update ()
		{
            if (Input.touchCount > 0) {
	            var touch = Input.GetTouch (0);
	            // Only the ending frame of touch 0 is checked, so the decision rests on that
	            // frame's movement, rescaled by NormalizePosition.
	            if (touch.phase == TouchPhase.Ended) {
		            var normalized_position = NormalizePosition (touch);
		            var x = normalized_position.x;
		            var y = normalized_position.y;
	                // The move must pass the threshold in the chosen direction and be mostly along
	                // that axis; with SwipeBottomToTop, threshold 10, x 3 and y 20, the popup
	                // closes, but x 25 with y 20 does not.
	                if (_gestureType == PopupClosingGestureType.SwipeBottomToTop && y > DragThreshold && Mathf.Abs (x) < Mathf.Abs (y) ||
				        _gestureType == PopupClosingGestureType.SwipeTopToBottom && y < -DragThreshold && Mathf.Abs (x) < Mathf.Abs (y) ||
	                    _gestureType == PopupClosingGestureType.SwipeLeftToRight && x > DragThreshold && Mathf.Abs (y) < Mathf.Abs (x) ||
	                    _gestureType == PopupClosingGestureType.SwipeRightToLeft && x < -DragThreshold && Mathf.Abs (y) < Mathf.Abs (x))
			        {
                        _parentPopup.ClosePopup (UIPopupResult.CANCEL);
		            }
	            }
	        }
		}



	}


}
