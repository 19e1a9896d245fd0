/*
 * Lays its child screens side by side, each the size of a reference rect, and slides the content
 * horizontally to the screen of the chosen tab. GoToScreen only sets a target, and Update eases
 * anchoredPosition toward it each frame. ForceScrollToStartingTab jumps there at once. An optional
 * table maps tab numbers to child positions.
 */
using UnityEngine;

namespace Game.UI
{
    public class HorizontalSlideView : MonoBehaviour
    {
        public float SlideSpeed = 10f;

        /// <summary>
        /// Maps each tab to a child position. When it is empty, a tab number is its own position.
        /// </summary>
        private int[] _tabsIndexs = new int[0];
        private float _screenWidth;
        private float _targetX;

        public int CurrentScreen { get; private set; }

        private RectTransform Content
        {
            get { return (RectTransform) transform; }
        }

        public void SetTabsIndexs(int[] tabsIndexs)
        {
            _tabsIndexs = tabsIndexs ?? new int[0];
        }

        public void UpdateTabScreensSize(GameObject reference)
        {
            var referenceRect = reference.transform as RectTransform;
            Vector2 size = referenceRect != null ? referenceRect.rect.size : Vector2.zero;
            _screenWidth = size.x;
            for (int i = 0; i < transform.childCount; i++)
            {
                var screen = transform.GetChild(i) as RectTransform;
                if (screen == null)
                {
                    continue;
                }
                screen.sizeDelta = size;
                screen.anchoredPosition = new Vector2(i * _screenWidth, 0f);
            }
            // Re-snaps to the current tab because the page width may have changed.
            ForceScrollToStartingTab(CurrentScreen);
        }

        public void GoToScreen(int tab)
        {
            CurrentScreen = tab;
            // Example: width 1080 and map {1, 0}. Tab 0 gives position 1, so the target x is
            // -1080.
            _targetX = -ScreenIndex(tab) * _screenWidth;
        }

        public void ForceScrollToStartingTab(int tab)
        {
            GoToScreen(tab);
            Content.anchoredPosition = new Vector2(_targetX, Content.anchoredPosition.y);
        }

        private int ScreenIndex(int tab)
        {
            // Tabs outside the map, negatives included, fall back to their own number.
            return tab >= 0 && tab < _tabsIndexs.Length ? _tabsIndexs[tab] : tab;
        }

        private void Update()
        {
            Vector2 position = Content.anchoredPosition;
            if (Mathf.Approximately(position.x, _targetX))
            {
                return;
            }
            // Moves a fixed share of the remaining gap each frame, e.g. 10 × 0.016 s = 16%. It
            // snaps once within half a pixel so the easing stops.
            position.x = Mathf.Lerp(position.x, _targetX, Mathf.Clamp01(SlideSpeed * Time.deltaTime));
            if (Mathf.Abs(position.x - _targetX) < 0.5f)
            {
                position.x = _targetX;
            }
            Content.anchoredPosition = position;
        }
    }
}
