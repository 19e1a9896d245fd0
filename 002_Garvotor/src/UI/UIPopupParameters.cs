/*
 * Popup settings that add a callback, of the popup's closed-delegate type, to the base parameters.
 */
using UnityEngine;


namespace Garvotor.UI
{
    public class UIPopupParameters : UIBaseParameters
    {
        public UIPopup.OnPopupClosedDelegate popupClosedCallback;

        public UIPopupParameters()
        {

        }

    }

}
