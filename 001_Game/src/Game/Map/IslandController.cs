/*
 * Builds and runs the view of one map island. Initialize places the island vertically, then takes
 * one of two paths. An unlocked island gets a stage view at each matching position transform, with
 * its StageController registered by stage id, plus model decoration views and layers set by
 * height; if it is not yet activated, the island asks the commands manager to activate it. A
 * locked island shows a placeholder and waits on player XP changes, building the active island
 * once its data reports it unlocked. The separate back view is loaded once, either at once or in a
 * coroutine, and is then only shown or hidden.
 */
using Garvotor.Localization;
using Garvotor.Tasks;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Base;
using Game.Data.Player.World.Events;
using Game.Facades;
using Game.Metrics;
using Game.PlayerData;
using Game.Settings;
using Game.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Map //  IslandController.cs
{
    public class IslandController : MonoBehaviour
    {
        public Island Island { get; private set; }

        public string IslandId
        {
            get
            {
                return Island.Id;
            }
        }

        public int IslandNumber
        {
            get
            {
                return Island.Number;
            }
        }

        /// <summary>
        /// Initialize sets localPosition to Vector3.up times this value, so it is the island's
        /// vertical offset in local units; IslandMapController also reads it for its scroll limit.
        /// </summary>
        public int position { get; protected set; }

        private GameObject lockedIslandGO;

        private const string stagesPrefab = "StagesContent";

        private const string stagesCompletedPrefab = "StagesContentCompleted";

        private const string modelDecorationsPrefab = "ModelDecorationContent";

        private WalletFacade WalletFacade
        {
            get { return WalletFacade.Instance; }
        }
        private MapFacade MapFacade
        {
            get { return MapFacade.Instance; }
        }

        /// <summary>
        /// IslandMapController halves this with integer division to work out scroll limits around
        /// position.
        /// </summary>
        public int MapHeight;

        /// <summary>
        /// Indexed by stage Number minus one; a stage whose number falls outside this array gets no
        /// view.
        /// </summary>
        public Transform[] stagesPositions;

        // Positions for model decorations (if available)
        public Transform[] modelDecorationPositions;

        /// <summary>
        /// Keyed by stage id and filled only by CreateActiveIsland, so a locked island has no
        /// entries until OnXPChanged builds its stages.
        /// </summary>
        private Dictionary<string, StageController> stageControllers;

        /// <summary>
        /// Invoked from OnActivateIsland only when the activation request succeeds.
        /// </summary>
        private Action<Island, IslandController> onActivate;

        public GameObject hintContainer;

        private Transform mapBackContainer;

        /// <summary>
        /// Set once InitView has created the back view; from then on loads only re-show the
        /// existing instance.
        /// </summary>
        private bool isViewLoaded;

        /// <summary>
        /// True only while LoadViewAsync runs, so neither load method starts a second instantiation
        /// during that time.
        /// </summary>
        private bool isViewLoading;

        /// <summary>
        /// Must run before any other member, since every member reads Island; the island's IsLocked
        /// state picks the active or locked build.
        /// </summary>
        public void Initialize(Island island, int position, Action<Island, IslandController> onActivate)
        {
            isViewLoaded = false;
            isViewLoading = false;
            this.position = position;
            this.Island = island;
            this.onActivate = onActivate;

            // Example: position 20 puts the island at local (0, 20, 0).
            transform.localPosition = Vector3.up * position;

            if (!island.IsLocked)
            {
                CreateActiveIsland();
            }
            else
            {
                CreatedLockedIsland();
            }

            if (hintContainer == null)
            {
                Debug.LogError("Missing gameObject hintContainer");
            }
        }

        /// <summary>
        /// Re-shows a loaded view, does nothing while a load is pending, and otherwise starts the
        /// coroutine.
        /// </summary>
        public void LoadIslandViewAsync()
        {
            if (isViewLoaded)
            {
                mapBackContainer.gameObject.SetActive(true);
                return;
            }

            if (!isViewLoading)
            {
                StartCoroutine(LoadViewAsync());
            }
        }

        /// <summary>
        /// Synchronous variant; during a pending coroutine load it returns without effect, and the
        /// view appears when the coroutine ends.
        /// </summary>
        public void LoadIslandView()
        {
            if (isViewLoaded)
            {
                mapBackContainer.gameObject.SetActive(true);
                return;
            }

            if (!isViewLoading)
            {
                var prefab = AssetsManager.LoadPrefab(PrefabsPathTranslator.GetIslandBackViewPath(IslandId));
                InitView(prefab);
                isViewLoaded = true;
            }
        }

        /// <summary>
        /// Only deactivates the instance, so a later load re-shows it without instantiating again.
        /// </summary>
        public void HideIslandView()
        {
            if (isViewLoaded)
            {
                mapBackContainer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Waits one frame at a time until the resource request completes, then builds the view and
        /// clears the loading flag.
        /// </summary>
        IEnumerator LoadViewAsync()
        {
            isViewLoading = true;

            ResourceRequest request = AssetsManager.LoadAsync<GameObject>(
                PrefabsPathTranslator.GetIslandBackViewPath(IslandId)
            );

            while (!request.isDone) yield return null;

            InitView(request.asset as GameObject);
            isViewLoaded = true;
            isViewLoading = false;
        }

        private void InitView(GameObject prefab)
        {
            // Parented to this controller, so the back view moves with the island.
            var instance = Instantiate(prefab, transform);
            mapBackContainer = instance.transform;
            mapBackContainer.gameObject.SetActive(true);
        }

        /// <summary>
        /// Builds the views for an unlocked island; OnXPChanged can also call it after the island
        /// unlocks.
        /// </summary>
        private void CreateActiveIsland()
        {
            stageControllers = new Dictionary<string, StageController>();

            GameObject stageViewPrefab = AssetsManager.LoadPrefab("Prefabs/Maps/" + stagesPrefab);
            GameObject stageCompletedViewPrefab = AssetsManager.LoadPrefab("Prefabs/Maps/" + stagesCompletedPrefab);
            GameObject modelDecorationViewPrefab = AssetsManager.LoadPrefab("Prefabs/Maps/" + modelDecorationsPrefab);

            if (stageViewPrefab == null)
            {
                Debug.LogErrorFormat("Stage prefab couln't be found on resources. Name searched{0}", stagesPrefab);
            }

            // Sized for every stage, but only the first index slots are filled, because stages
            // without a position are skipped; Take(index) below drops the empty tail.
            var enabledStages = new MapPurcheseableGameObject[Island.Stages.Count];
            int index = 0;
            foreach (Stage stage in Island.Stages)
            {
                Transform position = GetStagePosition(stage);
                if (position != null)
                {
                    // Completed stages use the completed prefab; every other state uses the normal
                    // stage prefab.
                    GameObject stageView = Instantiate(stage.State == StageState.Completed
                        ? stageCompletedViewPrefab : stageViewPrefab,
                        Vector3.zero, Quaternion.identity);

                    // With worldPositionStays false, the view sits at the position transform's
                    // origin.
                    stageView.transform.SetParent(position, false);

                    StageController stageController = stageView.AddComponent<StageController>();
                    stageController.Initialize(stage);
                    stageControllers.Add(stage.Id, stageController);
                    enabledStages[index] = stageController;
                    index++;
                }
                else
                {
                    Debug.LogErrorFormat("Position {0} not found for stage {1}", stage.Number, stage.Id);
                }

                // Subscribed even when the stage got no view, which matches OnDestroy
                // unsubscribing from every stage.
                stage.stageActivated += OnStageActivated;
            }

            // Model decoration assignation
            List<string> decorationsId = new List<string>(){
                "firehat",
                "firebud",
                "firefrypan"
            };

            // Each decoration id goes to the position with the same index, and ids past the last
            // position are skipped; with two positions, firehat and firebud are placed and
            // firefrypan is not.
            int decorationsIndex = 0;
            foreach (string decorationId in decorationsId)
            {
                if (modelDecorationPositions.Length > decorationsIndex)
                {
                    Transform position = modelDecorationPositions[decorationsIndex];
                    GameObject modelDecorationView = Instantiate(modelDecorationViewPrefab,
                        Vector3.zero, Quaternion.identity);

                    modelDecorationView.transform.SetParent(position, false);

                    ModelDecorationController modelDecorationController = modelDecorationView.AddComponent<ModelDecorationController>();
                    modelDecorationController.Initialize(decorationId, 1);

                    decorationsIndex++;
                }
            }

            // The highest stage in world y gets layer 0; stages at y 5, 12 and 8 get layers 2, 0
            // and 1.
            IOrderedEnumerable<MapPurcheseableGameObject> enabledStagesOrderByheight =
                enabledStages.Take(index).OrderByDescending(mapObject => mapObject.transform.position.y);
            int layer = 0;
            foreach (MapPurcheseableGameObject stage in enabledStagesOrderByheight)
            {
                stage.SetLayer(layer);
                layer++;
            }

            // When the debug setting ignores locks, no activation request is sent, and
            // OnActivateIsland never runs for this island.
            if (!Island.IsActivated)
            {
                if (!GameSettings.DebugIgnoreLocks)
                {
                    SessionFlags.SetFlag("islandIntro", true);

                    GameInstances.commandsManager.ActivateIsland(Island.Id, OnActivateIsland);
                }
            }
        }

        /// <summary>
        /// Does nothing until the island is activated.
        /// </summary>
        public void UpdateStagesView()
        {
            if (!Island.IsActivated)
            {
                return;
            }

            foreach (StageController stage in stageControllers.Values)
            {
                stage.UpdateView();
            }
        }

        /// <summary>
        /// Subscribes to XP changes, then shows the locked prefab with its level label filled from
        /// RequiredLevel.
        /// </summary>
        private void CreatedLockedIsland()
        {
            Player.Instance.XPChanged += OnXPChanged;

            lockedIslandGO = Instantiate(AssetsManager.LoadPrefab("Prefabs/Maps/map_locked"), transform);

            // Reparented under hintContainer and zeroed locally, so the placeholder centres on the
            // hint container.
            lockedIslandGO.transform.parent = hintContainer.transform;
            lockedIslandGO.transform.localPosition = Vector3.zero;
            LocalizationHelper.RefreshDynamicLabels(lockedIslandGO,
                new Dictionary<string, object> { { "level", Island.RequiredLevel } });
        }

        /// <summary>
        /// Runs on every XP change but acts only once the island reports unlocked and not
        /// activated; it unsubscribes first so the rest runs once.
        /// </summary>
        private void OnXPChanged()
        {
            if (!Island.IsLocked && !Island.IsActivated)
            {
                Player.Instance.XPChanged -= OnXPChanged;
                // Reports the previous island as completed: island 3 unlocking sends number 2 with
                // the current soft currency.
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_ISLAND_COMPLETED,
                    MetricsDataGenerator.DataForIslandCompleted(Island.Number - 1, WalletFacade.GetSoftCurrency()));

                // Builds the stages, which also sends the activation request, then updates the
                // views and runs the ShowActivatedIsland task.
                CreateActiveIsland();
                UpdateStagesView();

                TaskConfiguredManager.Instance.Execute(
                    "ShowActivatedIsland",
                    new TaskParams<int, int, object[]>(Island.Number, Island.Stages.Count, new object[] { Island.Number }));
            }
        }

        /// <summary>
        /// On success it re-checks triggers, removes the locked placeholder and calls onActivate;
        /// on failure it only logs the cause.
        /// </summary>
        private void OnActivateIsland(Validation validation)
        {
            if (validation.Success)
            {
                TriggersFacade.Instance.CheckTriggers();
                Destroy(lockedIslandGO);
                if (onActivate != null)
                {
                    onActivate(Island, this);
                }
            }
            else
            {
                Debug.LogErrorFormat("Cannot activate island {0} due to {1}", Island.Id, validation.Cause);
            }
        }

        public bool IsActivated
        {
            get { return Island.IsActivated; }
        }

        /// <summary>
        /// Stage numbers start at 1: stage 1 maps to index 0, and stage 0 or a number past the
        /// array yields null.
        /// </summary>
        private Transform GetStagePosition(Stage stage)
        {
            int index = stage.Number - 1;
            return (index >= 0 && index < stagesPositions.Length) ? stagesPositions[index] : null;
        }

        void OnStageActivated(object sender, ActivateStageEventArgs args)
        {

        }

        /// <summary>
        /// Passes the call to every controller built by CreateActiveIsland; unlike
        /// AnimateCompletedStages, it does not check IsActivated.
        /// </summary>
        public void AnimateActivatedStages()
        {
            foreach (StageController stage in stageControllers.Values)
            {
                stage.CheckActivationAnimation();
            }
        }

        public void AnimateCompletedStages()
        {
            if (!Island.IsActivated)
            {
                return;
            }
            foreach (StageController stage in stageControllers.Values)
            {
                stage.CheckCompletedAnimation();
            }
        }

        /// <summary>
        /// Removes both subscriptions; removing the XP handler when it was never added has no
        /// effect on a delegate.
        /// </summary>
        private void OnDestroy()
        {
            foreach (Stage stage in Island.Stages)
            {
                stage.stageActivated -= OnStageActivated;
            }

            Player.Instance.XPChanged -= OnXPChanged;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an id with no controller.
        /// </summary>
        public StageController GetStageController(string stageId)
        {
            return stageControllers[stageId];
        }
    }
}
