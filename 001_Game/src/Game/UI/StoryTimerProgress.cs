/*
 * Story-mode timer display. A slider shows the remaining percentage computed by the grades, and
 * three stars sit at the grade thresholds and switch off as that percentage falls. The alert and
 * pause calls do nothing here. The progress bar stays visible only while the first star is still
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Logic.Gameplay;
using System;
using Game.PlayerData;
using TMPro;

namespace Game.UI
{
    public class StoryTimerProgress : TimerProgress
    {

        public Slider slider;
        public GameObject ProgressBar;
        public TimerStar FirstStar;
        public TimerStar SecondStar;
        public TimerStar ThirdStar;
        GameplayData _gameplayData;
        Grades _grades;

        public override void Initialize(GameplayData gameplayData)
        {
            _gameplayData = gameplayData;
            _grades = _gameplayData.Grades;
            FirstStar.Initialize(_grades.FirstStarPercentage());
            SecondStar.Initialize(_grades.SecondStarPercentage());
            ThirdStar.Initialize(_grades.ThirdStarPercentage());
        }

        public override void SetAlertVisible(bool visible)
        {
            
        }

        public override void Pause(bool isPaused)
        {

        }

        public override void UpdateTimer()
        {
            var currentTime = TimeSpan.FromSeconds(_gameplayData.CurrentElapsedTime);
            // Elapsed seconds go to the grades, which return the remaining percentage; the same
            // value drives the slider and all three stars.
            float remainingPorcentage = _gameplayData.Grades.CalculateRemainingPorcentage((float)currentTime.TotalSeconds);
            slider.value = remainingPorcentage;
            FirstStar.RefreshProgress(remainingPorcentage);
            SecondStar.RefreshProgress(remainingPorcentage);
            ThirdStar.RefreshProgress(remainingPorcentage);
            RefreshProgressBar();
        }

        void RefreshProgressBar()
        {
            bool isActivated = FirstStar.Activated();
            // Once the first star switches off, the bar is hidden.
            ProgressBar.gameObject.SetActive(isActivated);
        }

    }
}
