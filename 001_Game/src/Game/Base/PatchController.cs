/*
 * Drives one patch of a base lot on the map. Init stores the patch data, caches the sprite
 * renderers under ViewContainer, and hands three display callbacks to a nested state controller
 * that picks the locked, active or inactive look. The active look spawns spot views in sequential
 * batches sized by device performance, and IsInitialized reports once every batch has finished or
 * timed out. Taps go through OnTap: a locked patch offers a jump to the island map, an inactive
 * one focuses the map and opens an unlock tooltip whose OK sends an ActivatePatch command, and an
 * active one forwards a null tap to the spot callback. Init must run before OnTap, OnDestroy or
 * any view method, because they dereference fields it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Base;
using Game.Data.Player.Base;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Metrics;
using Game.TaskTriggers;
using Game.UI;
using Game.UI.Popups;
using Game.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace Game.Base
{
    [ExecuteInEditMode]
    public class PatchController : MapPurcheseableGameObject
    {
        /// <summary>
        /// Chooses which of the three view callbacks to run. The lot's lock check comes first, so a
        /// patch on a locked lot shows as locked even when its own state is Active.
        /// </summary>
        private class PatchStateController
        {
            private readonly Patch _patch;
            private readonly Action _showAsActive;
            private readonly Action _showAsInactive;
            private readonly Action _showAsLocked;
            /// <summary>
            /// Fixed at construction, while the patch State is read live on every call, so
            /// ShowPatch reflects state changes made after Init.
            /// </summary>
            private readonly Boolean _isActiveLot;

            internal PatchStateController(Patch patch, bool isActiveLot, Action showAsActive,
                Action showAsInactive, Action showAsLocked)
            {
                _patch = patch;
                _isActiveLot = isActiveLot;
                _showAsActive = showAsActive;
                _showAsInactive = showAsInactive;
                _showAsLocked = showAsLocked;
            }

            public void ShowPatch()
            {
                if (_patch.Lot.IsLocked)
                    _showAsLocked();
                else if (IsPatchActive())
                    _showAsActive();
                else
                    _showAsInactive();
            }

            public bool IsPatchActive()
            {
                // Both conditions are required: a patch whose state is Active, on a lot not
                // flagged active, still counts as inactive and shows the inactive look.
                return _isActiveLot && _patch.State == PatchState.Active;
            }
        }

        /// <summary>
        /// When true, OnDrawGizmos draws a marker cube under each spot holder.
        /// </summary>
        public Boolean ShowSpotGizmo = false;

        public Transform ViewContainer;

        public Transform DecorationsContainer;

        public GameObject UnlockSignHolder;

        public List<Transform> SpotHolders;

        private Animator _lockedSignAnimator;

        private Patch _patch;

        private Action<BaseSpotController> _onSpotTap;

        /// <summary>
        /// Init overwrites the locked and inactive tints. _normalColor starting at white marks it
        /// as not yet captured; UpdateLockeableRenderers then takes the first renderer's color.
        /// </summary>
        private Color _lockedColor = new Color(173 / 255f, 173 / 255f, 173 / 255f);
        private Color _inactiveColor = new Color(244 / 255f, 244 / 255f, 244 / 255f);
        private Color _normalColor = Color.white;
        private PatchStateController _patchStateController;
        private List<BaseSpotController> _spotControllers;

        private Transform _spotsHolder;

        private Transform _viewHolder;

        private Material _lockedMaterial;

        private Material _normalMaterial;
        private SpriteRenderer[] _lockeableRenderers;
        /// <summary>
        /// Set by ShowSpostSelectionState. While it is true, OnTap ignores taps on patches that are
        /// not locked.
        /// </summary>
        private bool _selectedState = false;

        private BaseAnimable _animable;

        public string Id { get { return _patch.Id; } }
        /// <summary>
        /// The renderers are cached before ShowPatch because every Show method recolors them.
        /// _spotControllers is allocated first because ShowPatch may reach CreateSpots straight
        /// away.
        /// </summary>
        public void Init(Patch lotPatch, Action<BaseSpotController> onSpotTap, bool isActiveLot, Material lockedMaterial,
            Material normalMaterial, Color lockedColor, Color inactiveColor)
        {
            _onSpotTap = onSpotTap;
            _spotControllers = new List<BaseSpotController>();
            _patch = lotPatch;
            _lockedMaterial = lockedMaterial;
            _normalMaterial = normalMaterial;
            _lockedColor = lockedColor;
            _inactiveColor = inactiveColor;
            UpdateLockeableRenderers();
            _patchStateController = new PatchStateController(_patch, isActiveLot, ShowAsActive, ShowAsInactive, ShowAsLocked);
            _patchStateController.ShowPatch();

            // The tap lambda passed here routes to OnTap.
            _animable = new BaseAnimable(gameObject, _patch.Id, () => OnTap());
        }

        private void OnDestroy()
        {
            _animable.OnDestroy();
        }

        /// <summary>
        /// Same look as ShowAsActive but without creating spots. ShowUnlockPopup uses it to preview
        /// the unlocked patch while the tooltip is open.
        /// </summary>
        private void ShowAsUnlocking()
        {
            ViewContainer.gameObject.SetActive(true);
            SetChildrenRenderersColor(_normalColor);
            DecorationsContainer.gameObject.SetActive(true);
            ChangeMaterials(_normalMaterial);
        }

        private void ShowAsLocked()
        {
            ViewContainer.gameObject.SetActive(true);
            SetChildrenRenderersColor(_lockedColor);
            DecorationsContainer.gameObject.SetActive(false);
            ChangeMaterials(_lockedMaterial);
        }

        private void ShowAsActive()
        {
            CreateSpots();
            ViewContainer.gameObject.SetActive(true);
            SetChildrenRenderersColor(_normalColor);
            DecorationsContainer.gameObject.SetActive(true);
            ChangeMaterials(_normalMaterial);
        }

        /// <summary>
        /// Inactive patches keep the locked material with the lighter inactive tint, and get the
        /// lock sign that the unlock flow animates.
        /// </summary>
        private void ShowAsInactive()
        {
            ViewContainer.gameObject.SetActive(true);
            SetChildrenRenderersColor(_inactiveColor);
            DecorationsContainer.gameObject.SetActive(false);
            CreateLockedSign();
            ChangeMaterials(_lockedMaterial);
        }

        /// <summary>
        /// Builds the sign only once per controller. ShowUnlockPopup and the purchase callbacks
        /// later play animations on this cached Animator.
        /// </summary>
        private void CreateLockedSign()
        {
            if (_lockedSignAnimator == null)
            {
                GameObject lockedSignPrefab = AssetsManager.LoadPrefab("Prefabs/Base/PatchSign");
                _lockedSignAnimator = Instantiate(lockedSignPrefab, UnlockSignHolder.transform).GetComponent<Animator>();
                _lockedSignAnimator.transform.localPosition = Vector3.zero;
            }
        }

        private void UpdateLockeableRenderers()
        {
            if (_lockeableRenderers == null)
            {
                _lockeableRenderers = ViewContainer.GetComponentsInChildren<SpriteRenderer>();
            }

            // Requires at least one SpriteRenderer under ViewContainer, since index 0 is read. For
            // example, if the first renderer is tinted (0.9, 0.9, 0.9), that becomes the normal
            // color restored by the active and unlocking looks.
            if (_normalColor == Color.white)
            {
                _normalColor = _lockeableRenderers[0].color;
            }
        }


        /// <summary>
        /// Relies on _lockeableRenderers already being cached by Init; this method does not fill
        /// it.
        /// </summary>
        private void SetChildrenRenderersColor(Color spriteRendererColor)
        {
            foreach (SpriteRenderer spriteRenderer in _lockeableRenderers)
            {
                spriteRenderer.color = spriteRendererColor;
            }
        }

        /// <summary>
        /// Assigns sharedMaterial, so every renderer points at the given material asset instead of
        /// getting its own instance.
        /// </summary>
        private void ChangeMaterials(Material material)
        {
            if (_lockeableRenderers == null)
            {
                _lockeableRenderers = ViewContainer.GetComponentsInChildren<SpriteRenderer>();
            }

            foreach (SpriteRenderer spriteRenderer in _lockeableRenderers)
            {
                spriteRenderer.sharedMaterial = material;
            }
        }

        public void Hide()
        {
            ViewContainer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Uses at most one spot per holder, numbers the spots, and groups them by index divided by
        /// the batch size. For example, 7 spots, 5 holders and a batch size of 2 give the groups
        /// [0,1], [2,3], [4]. Concat subscribes to each batch only after the previous one
        /// completes. Completion sets _allSpotsInitialized, which happens at once when there are no
        /// spots.
        /// </summary>
        private void CreateSpots()
        {
            IEnumerable<IObservable<Unit>> spotObservables = _patch.Spots.Take(SpotHolders.Count)
                .Select((x, i) => new {Index = i, Value = x})
                .GroupBy(x => x.Index / GetMaxParallelSpotsInit())
                .Select(x => x.Select(v => v.Value).ToList())
                .Select(InitSpots);

            spotObservables
                .Concat()
                .Subscribe(_ => { }, () => { _allSpotsInitialized = true; });
        }

        /// <summary>
        /// Batch size: 1 on low-performance devices, 3 on high-performance devices, 2 otherwise.
        /// </summary>
        private int GetMaxParallelSpotsInit()
        {
            if (ModelPortraitManager.IsLowPerformanceDevice())
            {
                return 1;
            }

            if (ModelPortraitManager.IsHighPerformanceDevice())
            {
                return 3;
            }

            return 2;
        }
        
        /// <summary>
        /// Spots in a batch are created one after another, each in whichever holder has no
        /// BaseSpotController at that moment. The texture waits of the batch then run together
        /// through SelectMany.
        /// </summary>
        private IObservable<Unit> InitSpots(IList<Spot> spots)
        {
            return spots.ToObservable()
                        .Select(spot => CreateSpot(spot, FirstEmptySpot()))
                        .SelectMany(WaitTextureWasLoaded);
        }

        /// <summary>
        /// Completes when the spot reports IsInitialized, or after 5 seconds. The timeout error is
        /// turned into a single Unit, so a slow spot never stalls the batch chain.
        /// </summary>
        private static IObservable<Unit> WaitTextureWasLoaded(BaseSpotController spot)
        {
            return Observable
                    .FromCoroutine(() => new WaitUntil(spot.IsInitialized))
                    .Timeout(TimeSpan.FromSeconds(5))
                    .Catch((Exception _) => Observable.ReturnUnit())
                    .First();
        }

        /// <summary>
        /// First throws InvalidOperationException when every holder already contains a
        /// BaseSpotController.
        /// </summary>
        private Transform FirstEmptySpot()
        {
            return SpotHolders.First(holder => holder.GetComponentInChildren(typeof(BaseSpotController)) == null);
        }


        private BaseSpotController CreateSpot(Spot spot, Transform spotHolder)
        {
            // Shiny spots load a separate prefab; both live under Prefabs/Base.
            string prefabPath = spot.IsShiny ? "SpotViewShiny" : "SpotView";
            GameObject spotPrefab = AssetsManager.LoadPrefab("Prefabs/Base/" + prefabPath);
            GameObject createdSpot = Instantiate(spotPrefab, spotHolder);
            // Places the spot one unit along negative z relative to its holder.
            createdSpot.transform.localPosition = Vector3.back * 1;
            BaseSpotController controller = createdSpot.GetComponent<BaseSpotController>();
            // Registered before Init so GetSpotController and ShowSpostSelectionState can reach
            // it.
            _spotControllers.Add(controller);
            controller.Init(spot, _onSpotTap);
            controller.InitView();
            return controller;
        }

        
        /// <summary>
        /// First throws when no created spot has this id.
        /// </summary>
        public BaseSpotController GetSpotController(string spotId)
        {
            return _spotControllers.First(controller => controller.Id == spotId);
        }

        private bool _allSpotsInitialized = false;
        /// <summary>
        /// Taps are ignored entirely while the base-building state is collecting. After that the
        /// order is: locked patch, selection mode, then inactive versus active.
        /// </summary>
        public override void OnTap()
        {
            if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().IsCollecting)
                return;

            // Checks the patch's own IsLocked, whereas PatchStateController checks the lot's.
            if (_patch.IsLocked)
            {
                LockedIslandInfoPopup.Show(AbstractFacade<BaseFacade>.Instance.GetLotRequieredLevel(_patch.Lot.Id),
                    (popup, result) =>
                    {
                        if (result == UIPopupResult.OK)
                        {
                            // OK sends the player to the island map at the furthest island
                            // reached.
                            var parameters = new GameStateIslandMapParameters(AbstractFacade<MapFacade>.Instance.GetMaxIslandReached().Id, new EmptyChallengeResult(null));
                            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToState(GameState.IslandMap, parameters);
                        }
                    });
                return;
            }
            if (_selectedState) return;
            if (!_patchStateController.IsPatchActive())
            {
                // Focus target is 4 units above the unlock sign. ShowUnlockPopup is passed as the
                // focus callback.
                Vector2 endPosition = new Vector2(UnlockSignHolder.transform.position.x, UnlockSignHolder.transform.position.y + 4.0f);
                AbstractFacade<BaseFacade>.Instance.MapFocus(endPosition, 0.3f, ShowUnlockPopup);
            }
            else
            {
                // Passes null, not a spot controller, to the shared spot-tap handler.
                if(_onSpotTap != null)
                    _onSpotTap(null);
            }
        }

        /// <summary>
        /// Depends on _lockedSignAnimator, which exists only after ShowAsInactive has run.
        /// </summary>
        private void ShowUnlockPopup()
        {
            ShowAsUnlocking();
            var parameters = new UI.Popups.BasePopup.UnlockPatchTooltipParameters()
            {
                Target = UnlockSignHolder.transform,
                Cost = _patch.Cost,
                SpotsQuantity = _patch.Spots.Count
            };
            _lockedSignAnimator.Play("SignClick");
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("PopupToolTipUnlock",
                parameters, PatchBuyingCallback(), UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        /// <summary>
        /// On any close the sign plays its click animation. A non-OK result calls ShowPatch, which
        /// reapplies the current look and undoes the unlocking preview. OK asks the command manager
        /// to activate the patch.
        /// </summary>
        private UIPopup.OnPopupClosedDelegate PatchBuyingCallback()
        {
            return delegate(UIPopup popup, UIPopupResult result)
            {
                _lockedSignAnimator.Play("SignClick");
                if (result != UIPopupResult.OK)
                {
                    _patchStateController.ShowPatch();
                    return;
                }
                GameInstances.commandsManager.ActivatePatch(_patch.Id, ActivatePatchValidationCallback);
            };
        }

        /// <summary>
        /// On success ShowPatch re-reads the patch state; if it is now Active, ShowAsActive creates
        /// the spots. A CantAfford rejection shows the no-gems message.
        /// </summary>
        private void ActivatePatchValidationCallback(Validation validation)
        {
            if (validation.Success)
            {
                _lockedSignAnimator.Play("SignDisappear");
                _patchStateController.ShowPatch();
                PlaySound("Unlock_stage_SFX");
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_BB_BUY_EXTRA_PATCH, MetricsDataGenerator.DataForBuyingExtraPatch(Id));
            }
            else if (validation.Cause == RejectCause.CantAfford)
                ShowMessagePopupNoGems();
        }

        /// <summary>
        /// Loads the clip by name from Resources under AudioClips/Fx and plays it at full volume.
        /// </summary>
        private void PlaySound(string audioclip)
        {
            MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.
            PlayUISound(UnityEngine.Resources.Load<AudioClip>("AudioClips/Fx/" + audioclip), 1.0f);
        }

        /// <summary>
        /// Stores the flag that makes OnTap ignore taps, and forwards the state to every created
        /// spot.
        /// </summary>
        public void ShowSpostSelectionState(bool state, string blueprintId)
        {
            _selectedState = state;
            foreach (var spot in _spotControllers)
            {
                spot.ShowSelectionState(state, blueprintId);
            }
        }

        void OnDrawGizmos()
        {
            if (!ShowSpotGizmo) { return; }
            foreach (var holder in SpotHolders)
            {
                // Draws a rotated flat cube 0.4 units below each holder.
                DrawCube(holder.position + Vector3.down * 0.4f, Quaternion.Euler(45, 0, 45), new Vector3(1.2f, 1.2f, 0.3f));
            }
        }


        /// <summary>
        /// Editor context-menu action. It stacks the holders 2 units apart along local y, starting
        /// at the origin; for example, three holders end at y = 0, 2 and 4.
        /// </summary>
        [ContextMenu("Auto align spot")]
        void AutoAlignSpots()
        {
            Vector3 currPosition = Vector3.zero;
            foreach (var holder in SpotHolders)
            {
                holder.localPosition = currPosition;
                currPosition += Vector3.up * 2;

            }
        }

        /// <summary>
        /// Restores Gizmos.matrix afterwards so this cube's transform does not carry into later
        /// gizmo drawing.
        /// </summary>
        void DrawCube(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Matrix4x4 cubeTransform = Matrix4x4.TRS(position, rotation, scale);

            Matrix4x4 oldGizmosMatrix = Gizmos.matrix;
            Gizmos.color = new Color(1f, 0.43f, 0.35f);
            Gizmos.matrix *= cubeTransform;
            Gizmos.DrawCube(Vector3.zero, Vector3.one);
            Gizmos.matrix = oldGizmosMatrix;
        }

        public Vector3 GetCenter()
        {
            return UnlockSignHolder.transform.position;
        }

        /// <summary>
        /// Becomes true only once CreateSpots' chain completes, so it stays false for patches that
        /// never show as active.
        /// </summary>
        public bool IsInitialized()
        {
            return _allSpotsInitialized;
        }
    }
}
