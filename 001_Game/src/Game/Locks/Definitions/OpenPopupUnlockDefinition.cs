/*
 * Stores the popup name that OpenPopupUnlockChecker matches exactly against active popups, under
 * the fixed name "openPopup".
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class OpenPopupUnlockDefinition : IUnlockDefinition
    {
        public OpenPopupUnlockDefinition(string popupName)
        {
            PopupName = popupName;
        }

        public string Name
        {
            get
            {
                return "openPopup";
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("Popup name {0}", PopupName);
            }
        }

        public string PopupName
        {
            get;
            protected set;
        }
    }
}
