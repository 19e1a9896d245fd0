/*
 * Rush-mode HUD panel. UpdateView shows the panel and fills the time and streak bars from ratios
 * in the 0 to 1 range. It also sets the streak count and the active marker. SetReadyToStart and
 * Hide toggle the rest.
 */
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Logic.Gameplay.GameRules
{
    public class RushModeModule : MonoBehaviour, IScreenModule
    {
        public Image TimeBar;
        public Image StreakBar;
        public TMPro.TMP_Text StreakText;
        public GameObject ReadyToStart;
        public GameObject RushModeActive;

        public void UpdateView(int streak, bool rushMode, float timeRatio, float streakRatio)
        {
            gameObject.SetActive(true);
            // Each reference is optional, and unassigned ones are skipped.
            if (TimeBar != null) TimeBar.fillAmount = timeRatio;
            if (StreakBar != null) StreakBar.fillAmount = streakRatio;
            if (StreakText != null) StreakText.text = streak.ToString();
            if (RushModeActive != null) RushModeActive.SetActive(rushMode);
            // The ready prompt is hidden here only while rush mode is on; otherwise it keeps
            // whatever SetReadyToStart set.
            if (rushMode && ReadyToStart != null) ReadyToStart.SetActive(false);
        }

        public void SetReadyToStart()
        {
            if (ReadyToStart != null) ReadyToStart.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
