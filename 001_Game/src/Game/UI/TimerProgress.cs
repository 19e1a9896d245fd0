/*
 * Shared contract for timer displays driven by GameplayTimer: initialize with gameplay data, then
 * update, pause and toggle the alert.
 */
using UnityEngine;
using Game.Logic.Gameplay;

namespace Game.UI
{
    public abstract class TimerProgress : MonoBehaviour
    {
        public abstract void Initialize(GameplayData gameplayData);
        
        public abstract void SetAlertVisible(bool visible);

        public abstract void Pause(bool isPaused);

        public abstract void UpdateTimer();
    }

}
