/*
 * Splash screen that sends a navigation analytics event, shows the build version and fills a row
 * of 11 bar images as game loading advances. Update turns the loading progress into pending steps
 * of 1/11 each. A single coroutine then lights one bar per step every 0.1 seconds, so the bars
 * trail the real progress. The bars are created from a prefab under ProgressBar in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Garvotor.UI;
using UnityEngine.UI;
using Garvotor.Utils.Assets;
using Game.Metrics;
using Garvotor.Utils;
using Game.Logic;
using TMPro;

namespace Game.UI
{
    public class GameSplashScreen : UIScreen
    {
        public const string SCREEN_NAME = "GameSplashScreen";

        public Transform ProgressBar;
        public TextMeshProUGUI versionText;

        const int COUNT_BARS = 11;

        Image[] progressBarUnits;
        private float difBetweenBars;
        int remainingSteps;
        private float currentDif;
        int countBarsOn;

        protected override void OnInit(UIBaseParameters parameters)
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_GAME_SPLASH);

            versionText.text = string.Format("v {0}", new Garvotor.CI.VersionName().Get);
        }

        void Start()
        {
            // One bar's share of the progress; the 11 here matches COUNT_BARS.
            difBetweenBars = (float)1 / 11;
            InitializeBarUnits();
        }

        void InitializeBarUnits()
        {
            progressBarUnits = new Image[COUNT_BARS];

            for (var barUnit = 0; barUnit < COUNT_BARS; barUnit++)
            {
                progressBarUnits[barUnit] =
                Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Loading/UnitBar"),
                  ProgressBar,
                  false).GetComponent<Image>();
            }
        }

        void Update()
        {
            // The loop catches up several steps in one frame; for example, progress 0.3 from
            // currentDif 0 adds steps at 0, 0.09, 0.18 and 0.27, which is 4 steps.
            while (LoadingProgressValue() > currentDif)
            {
                SumStep();
            }
        }

        private void SumStep()
        {
            currentDif += difBetweenBars;
            remainingSteps++;

            // The coroutine starts only when the pending count goes from 0 to 1; while it runs,
            // later steps just raise remainingSteps for it to drain.
            if (remainingSteps == 1)
            {
                StartCoroutine(EnableBarUnits());
            }
        }

        float LoadingProgressValue(){
            // Falls back to 0.2 when GameLogic or its loading state is not available, which lights
            // 3 bars (thresholds 0, 0.09 and 0.18) before real progress is known.
            return MonoBehaviourSingleton<GameLogic>.IsAvailable() && MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateLoading() != null 
            ?

            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateLoading().LoadingProgress
            :

            0.2f;
        }

        IEnumerator EnableBarUnits()
        {
            while (remainingSteps > 0)
            {
                yield return new WaitForSeconds(0.1f);

                remainingSteps--;
                // Each drained step enables the next bar in order, using countBarsOn as the
                // running index.
                progressBarUnits[countBarsOn].enabled = true;
                countBarsOn++;
            }
        }
    }
}
