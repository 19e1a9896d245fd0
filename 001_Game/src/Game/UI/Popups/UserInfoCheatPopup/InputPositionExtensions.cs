/*
 * Maps a touch point to a screen quadrant, using width and hight as the midlines, with y growing
 * upward so that a larger y means UP.
 */
using UnityEngine;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public static class InputPositionExtensions
    {
        public static InputPosition GetInputPosition(float touchXPosition, int width, float touchYPosition, int hight)
        {
            if (touchXPosition < width && touchYPosition > hight)
            {
                return InputPosition.UP_LEFT;
            }

            if (touchXPosition < width && touchYPosition < hight)
            {
                return InputPosition.DOWN_LEFT;
            }

            if (touchXPosition > width && touchYPosition > hight)
            {
                return InputPosition.UP_RIGHT;
            }

            if (touchXPosition > width && touchYPosition < hight)
            {
                return InputPosition.DOWN_RIGHT;
            }

            // A touch exactly on either midline matches no branch: with width 540, x = 540 yields
            // NO_POSITION.
            return InputPosition.NO_POSITION;
        }
    }
}
