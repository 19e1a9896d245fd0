/*
 * Holds inspector-set colours for the border, background and text, one for each reward state:
 * claimed, current and future; DailyRewardItemView picks from these.
 */
using UnityEngine;

namespace Game.UI.Popups.DailyRewardPopUp
{
    public class DailyRewardColorPalette : MonoBehaviour
    {
        public Color BorderColorClaimed;
        public Color BorderColorCurrent;
        public Color BorderColorFuture;

        public Color BackgroundColorClaimed;
        public Color BackgroundColorCurrent;
        public Color BackgroundColorFuture;

        public Color FontColorClaimed;
        public Color FontColorCurrent;
        public Color FontColorFuture;
    }
}
