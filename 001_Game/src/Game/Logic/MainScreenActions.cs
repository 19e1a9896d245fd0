/*
 * Receives the main screen's user actions and hands them to the current game state, the challenge
 * navigation service or free mode. It passes itself to the base building screen through
 * MainScreenParameters. ShowMainScreen is passed as the callback those flows are given. The
 * hypercube, free mode, sequence and state-change actions call BeforeChangeState on the current
 * state first. The completed-collection popup is held back by a coroutine until the base building
 * screen is idle.
 */
using System.Collections.Generic;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Logic.FreeMode;
using Game.UI;

namespace Game.Logic
{
    public class MainScreenActions
    {
        /// <summary>
        /// Each instance creates its own FreeModeService.
        /// </summary>
        private readonly FreeModeService _freeModeService = new FreeModeService();
        private ChallengeNavigationService _challengeNavigationService;
        private IGameStateMain _currentState;

        public MainScreenActions(IGameStateMain currentState,  ChallengeNavigationService challengeNavigationService)
        {
            _currentState = currentState;
            _challengeNavigationService = challengeNavigationService;
        }

        public bool CanShowMapButton => _currentState.CanShowMapButton;
        public bool CanShowBaseButton => _currentState.CanShowBaseButton;

        public void OnItemSelectedForPlace(string blueprintId)
        {
            _currentState.OnItemSelectedForPlace(blueprintId);
        }

        public void ShowMainScreen()
        {
            // Hands this object to the screen, so the screen's buttons call back into these
            // methods.
            var mainScreenParameters = new MainScreenParameters(this);
            MonoBehaviourSingleton<UIManager>.Instance.ShowScreen("BaseBuildingScreen", mainScreenParameters);
        }
        
        public void OnBuildShiny(string blueprintId, string collectionId)
        {
            // ShowMainScreen and the current state's State value are handed to the navigation
            // service along with the shiny blueprint and collection.
            _challengeNavigationService.PlayShinyLevel(blueprintId, collectionId, ShowMainScreen, _currentState.State);
        }

        public void OnPreviewModel(string blueprintId, int blueprintVersion, string popupName,
            List<PreviewItemData> blueprintsList)
        {
            // An item chosen from the preview goes to OnItemSelectedForPlace, which forwards it to
            // the current state.
            _challengeNavigationService.PreviewModel(blueprintId, blueprintVersion, popupName,
                blueprintsList, ShowMainScreen, OnItemSelectedForPlace);
        }

        public void OnPreviewShinyModel(string blueprintId, string collectionId, string popupName)
        {
            // Shiny previews always use blueprint version 1 and pass no blueprint list.
            _challengeNavigationService.PreviewModel(blueprintId, 1, popupName,
                null, ShowMainScreen, OnItemSelectedForPlace);
        }

        public void OnTapHypercube()
        {
            _currentState.BeforeChangeState();

            _challengeNavigationService.PlayRandomLevel(ShowMainScreen, _currentState.State);
        }

        public void OnTapFreeMode(string openedFrom, IFreeModeModelLoader modelLoader, string blueprintId = "", string blueprintDisplayName = "")
        {
            _currentState.BeforeChangeState();

            _freeModeService.GoToFreeMode(blueprintId, blueprintDisplayName, openedFrom, _currentState.State, modelLoader);
        }

        public void PlaySequenceLevels(List<string> blueprintsIds, List<List<Gameplay.GameRules.IGameRule>> challengesRules)
        {
            _currentState.BeforeChangeState();
            _challengeNavigationService.PlaySequenceLevels(blueprintsIds, challengesRules,
                ShowMainScreen, _currentState.State);
        }

        public void OnTapEditionCancel()
        {
            _currentState.OnTapEditionCancel();
        }

        public void ChangeMainState(GameState state)
        {
            _currentState.BeforeChangeState();

            // The loader screen replaces the current screen before GameLogic switches state.
            MonoBehaviourSingleton<UIManager>.Instance.ShowScreen("LoaderScreen",
                UIScreenShowMode.REPLACE);

            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(state, null);
        }

        private bool IsIdle()
        {
            // True only while the active BaseBuildingScreen is in IDLE mode.
            return MonoBehaviourSingleton<UIManager>.Instance
                       .GetActiveScreen<BaseBuildingScreen>("BaseBuildingScreen")
                       .Mode == BaseBuildingScreen.MainScreenMode.IDLE;
        }

        public void ShowCollectionCompletedPopUp(string collectionId)
        {
            Utils.GameInstances.coroutineRunner.StartCoroutine(ShowWhenIdle(collectionId));
        }

        private System.Collections.IEnumerator ShowWhenIdle(string collectionId)
        {
            // WaitUntil checks IsIdle again every frame, so the popup waits until the screen is
            // idle.
            yield return new UnityEngine.WaitUntil(IsIdle);
            // The popup's buttons route back through this object's own handlers, so choices made
            // there behave like the main screen's.
            var parameters = new Garvotor.Game.UI.Popups.UnlockedCollectionPopup.CompletedCollectionPopupParameters()
            {
                CollectionId = collectionId,
                onBuildShiny = OnBuildShiny,
                onPreviewInventoryModel = OnPreviewModel,
                onPreviewShinyModel = OnPreviewShinyModel,
            };
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(
                "CompletedCollectionPopup",
                parameters,
                UIPopupShowMode.SHOW_IMMEDIATELY);
        }
    }
}
