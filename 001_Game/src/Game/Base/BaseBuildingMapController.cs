/*
 * Unity controller for the base-building map. It builds one LotController per player lot from
 * prefabs, drives the map camera, and forwards spot selection to active lots. Awake registers it
 * with the base-building game state. InitMapScroll must run before the rest: it fills the lot
 * dictionary, sets up the camera, positions it on the last unlocked lot, and turns on the flag
 * that lets FixedUpdate drive the camera. The scroll and focus methods look up lots and patches by
 * id and pass target coordinates to MapCameraController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Data.Player.Base;
using Game.Logic;
using Game.Logic.Map;
using Game.Map;
using Game.PlayerData;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Base
{
    public class BaseBuildingMapController : MonoBehaviour, IMapController
    {
        public MapCameraController MapCameraController;

        /// <summary>
        /// Holds only lots whose prefab loaded. It stays null until InitMapScroll runs, so the
        /// lookup methods must not be called earlier.
        /// </summary>
        private Dictionary<string, LotController> _lotsById;
        private bool _initialized;
        /// <summary>
        /// Center and highest patch Y of the last unlocked lot seen in CreateLots. Both stay at
        /// zero when no lot is unlocked.
        /// </summary>
        private Vector3 _lastLotCenterPosition;
        private float _lastLotHighestPatchPosY;

        private Action<BaseSpotController> _onSpotTap;
        private const string STATE_SELECTION = "placing";
        private const string STATE_IDLE = "idle";
        private bool _selectionState;
        private bool _tooltipsEnabled;

        private void Awake()
        {
            // Registers in Awake, so the game state can reach this controller before InitMapScroll
            // is called.
            GameLogic.Instance.GetGameStateBaseBuilding().MapController = this;
        }

        public void InitMapScroll(Action<BaseSpotController> onSpotTap, bool autoResetZoom)
        {
            // The tap callback is stored first, because CreateLots passes it to every lot it
            // instantiates.
            _onSpotTap = onSpotTap;
            _lotsById = new Dictionary<string, LotController>();  
            CreateLots();
            _initialized = true;
            
            MapCameraController.Init(autoResetZoom, new Vector2(-8, 9), new Vector2(-10, 12), new Vector2(-8, 9));
            InitMapPosition();
            _tooltipsEnabled = true;
        }

        public bool TooltipsEnabled => _tooltipsEnabled;

        /// <summary>
        /// Two material copies are made once and shared by all lots, so changing one affects every
        /// lot that uses it.
        /// </summary>
        private void CreateLots()
        {
            Material baseLockedMaterial = Instantiate(AssetsManager.Load<Material>("Materials/BaseBuildingLocked"));
            Material baseNormalMaterial = Instantiate(AssetsManager.Load<Material>("Materials/BaseBuildingNormal"));
            foreach (string lotId in Player.Base.GetLotIdsOrderByNumber())
            {
                InstantiateLot(Player.Base.GetLot(lotId), baseLockedMaterial, baseNormalMaterial);
            }

            // Views load only after all lots are instantiated. The last unlocked lot visited in
            // this loop sets both camera values.
            foreach (KeyValuePair<string, LotController> keyController in _lotsById)
            {
                keyController.Value.LoadLotView();
                if (!keyController.Value.IsLocked())
                {
                    _lastLotCenterPosition = keyController.Value.GetCenter();
                    _lastLotHighestPatchPosY = keyController.Value.GetHighestPositionY();
                }
            }
        }

        private void InstantiateLot(Lot lot, Material baseLockedMaterial, Material baseNormalMaterial)
        {
            try
            {
                // A missing prefab, or a KeyNotFoundException while resolving it, skips the lot.
                // It then has no entry in _lotsById, and later lookups by its id ignore it.
                GameObject lotPrefab = AssetsManager.LoadPrefab(PrefabsPathTranslator.GetLotPath(lot.Id));
                if (lotPrefab != null)
                {
                    GameObject instance = Instantiate(lotPrefab, transform);
                    LotController lotController = instance.GetComponent<LotController>();
                    lotController.Initialize(lot, _onSpotTap, baseLockedMaterial, baseNormalMaterial);
                    _lotsById.Add(lot.Id, lotController);
                }
            }
            catch (KeyNotFoundException)
            {
            }
        }


        /// <summary>
        /// Scroll limits are applied before the camera is moved, so the starting position is kept
        /// within the new top limit. The camera's z is kept as it is.
        /// </summary>
        private void InitMapPosition()
        {
            UpdateScrollState();
            MapCameraController.SetCameraPosition(new Vector3(_lastLotCenterPosition.x, _lastLotCenterPosition.y,
                MapCameraController.Position.z));
        }

        private void UpdateScrollState()
        {
            var yTopLimit = _lastLotHighestPatchPosY;
            
            MapCameraController.UpdateLimits(yTopLimit);
            MapCameraController.SetEnabled(true);
        }

        public string SelectionState => _selectionState ? STATE_SELECTION : STATE_IDLE;

        /// <summary>
        /// Stores the selection flag and forwards it only to active lots, then re-checks triggers
        /// so they can react to the new selection state.
        /// </summary>
        public void ShowSpotsSelectionState(bool selected, string blueprintId)
        {
            _selectionState = selected;
            foreach (LotController lotController in _lotsById.Values)
            {
                if (lotController.IsActive)
                {
                    lotController.ShowSpotsSelectionState(selected, blueprintId);
                }
            }
            
            Facades.AbstractFacade<Facades.TriggersFacade>.Instance.CheckTriggers();

        }

        private void FixedUpdate()
        {
            // Until InitMapScroll has run, the camera is not updated.
            if (!_initialized) return;
            MapCameraController.CameraUpdate();
        }

        private static PlayerData.Player Player => PlayerData.Player.Instance;

        /// <summary>
        /// An unknown lot id is ignored without scrolling, so onScrollFinish is never invoked in
        /// that case.
        /// </summary>
        public void ScrollToPatch(string lotId, string patchId, Action onScrollFinish, float duration = 1.0f, bool forceXToZero = false)
        {
            if (_lotsById.ContainsKey(lotId))
            {
                LotController lot = _lotsById[lotId];
                PatchController patch = lot.GetPatchController(patchId);
                float y = patch.GetCenter().y;
                float x = patch.GetCenter().x;
                MapCameraController.ScrollTo(y, onScrollFinish, duration, forceXToZero, x);
            }
        }

        /// <summary>
        /// Targets the spot's world position. As with patches, an unknown lot id means no scroll
        /// and no callback.
        /// </summary>
        public void ScrollToSpot(string lotId, string patchId, string spotId, Action onScrollFinish, float duration = 1.0f, bool forceXToZero = false)
        {
            if (_lotsById.ContainsKey(lotId))
            {
                LotController lot = _lotsById[lotId];
                PatchController patch = lot.GetPatchController(patchId);
                BaseSpotController spot = patch.GetSpotController(spotId);
                float y = spot.transform.position.y;
                float x = spot.transform.position.x;
                MapCameraController.ScrollTo(y, onScrollFinish, duration, forceXToZero, x);
            }
        }

        public void FocusTo(Vector2 target, float duration, Action onScrollFinish)
        {
            MapCameraController.ScrollTo(target, duration, onScrollFinish);
        }

        /// <summary>
        /// Matches on the controller's Id, not the dictionary key, and First throws when no lot
        /// matches.
        /// </summary>
        public LotController GetLotController(string lotId)
        {
            return _lotsById.First(keyPair => keyPair.Value.Id == lotId).Value;
        }

        public void ZoomTo(float targetZoomRatio, float duration)
        {
            MapCameraController.ZoomTo(targetZoomRatio, duration);
        }

        public void SetTooltipsEnabled(bool enable)
        {
            _tooltipsEnabled = enable;
        }

        public void ScrollToStage(int islandNumber, int stageNumber, float duration, bool forceXToZero)
        {
        }
    }
}
