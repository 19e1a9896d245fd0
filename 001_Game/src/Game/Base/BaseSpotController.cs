/*
 * Drives one base spot in the scene. Taps become callbacks, a confirmation popup or an options
 * tooltip, depending on whether the spot is idle or productive and whether selection mode is on.
 * Placing or removing a model sends a start or stop command through the commands manager; on
 * success it records analytics and first-time flags. A successful placement then runs a coroutine
 * that loads the blueprint texture and definition, builds the model sprite and plays the Placing
 * or Active animator state. IsPlacing is set when placement starts, and taps are ignored until the
 * "placeFinished" animation event, a failed command or a failed load clears it.
 */
using System;
using Garvotor.Localization;
using Garvotor.Sound;
using Garvotor.Tasks;
using UnityEngine;
using Garvotor.UI;
using Garvotor.Tweening;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Data.Player.Base;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Logic;
using Game.Metrics;
using Game.PlayerData;
using Game.TaskTriggers;
using Game.UI;
using Game.UI.Popups;
using Game.Utils;
using System.Collections;
using Game.Blueprints;
using Game.GameData;

namespace Game.Base
{
    
    public class BaseSpotController : ClickeableGameObject, IAnimableComponent
    {
        /// <summary>
        /// Minimum time in seconds from the start of LoadTexture to the Placing animation; a load
        /// that takes longer than this skips the wait.
        /// </summary>
        private const float PlaceModelDelay = 0.5f;
        private const string PlaceModelSound = "Place_model";

        /// <summary>
        /// Animator state names given to PlayAnim; each must match a state in the spot's Animator.
        /// </summary>
        private const string Active = "Active";
        private const string Inactive = "Inactive";
        private const string Placing = "Placing";
        private const string Selection = "Selection";
        
        /// <summary>
        /// Raised from PlaceFinished, so listeners hear about a placement when the placing
        /// animation ends, not when the command succeeds.
        /// </summary>
        public event ModelPlacedHandler modelPlacedHandler;
        public delegate void ModelPlacedHandler(BaseSpotController controller);
        
        private BlueprintDefinition _bpDefinition;

        /// <summary>
        /// Set in Init; called with this controller when the spot should take the item being
        /// placed, and with null when an idle, non-shiny spot is tapped outside selection mode.
        /// </summary>
        private System.Action<BaseSpotController> _onSpotTap;

        private Vector3 _modelStartSize;
        private SpriteRenderer _modelSprite;
        private Spot _spot;
        private GameObject _currentFx;
        private Animator _animator;
        private bool _isInSelectionState;

        private GameObject _spotRewardFlying;

        private SoundChannel _collectCurrencyTravelChannel;
        
        /// <summary>
        /// Only refreshed when selection starts with a non-empty blueprint id, so it can keep the
        /// value from an earlier selection.
        /// </summary>
        private bool _rarityAllowed;
        /// <summary>
        /// True while LoadTexture runs, so ShowSelectionState doesn't overwrite the animator state
        /// the load will set.
        /// </summary>
        private bool _isPlacingItem;
        /// <summary>
        /// Set once a sprite has been built; IsInitialized reads it for productive spots.
        /// </summary>
        private bool _hasTexture;

        private BlueprintsManager BlueprintsManager
        {
            get { return MonoBehaviourSingleton<BlueprintsManager>.Instance; }
        }

        public string Id
        {
            get { return _spot.Id; }
        }

        public bool IsPlacing { get; private set; }

        private void Start()
        {
            // The "placeFinished" event from the Placing clip ends a placement; without this
            // listener IsPlacing would stay true and every tap would be ignored.
            GetComponent<AnimationEventListener>().AddAction("placeFinished", PlaceFinished);
        }

        public void Init(Spot spot, System.Action<BaseSpotController> onSpotTap)
        {
            _onSpotTap = onSpotTap;
            _spot = spot;
            // ComponentId reads _spot, so the spot must be stored before registering.
            RegisterComponent();
            // Requires a child path modelParent/model; a missing child makes Find return null and
            // this line throw.
            _modelSprite = transform.Find("modelParent").Find("model").GetComponent<SpriteRenderer>();
            _modelStartSize = Vector3.one * 1f;
            _animator = GetComponent<Animator>();
            AddTag(_spot.Id);
        }

        public void InitView()
        {
            if (_spot.IsProductive)
            {
                // Restores a productive spot's model without the placing animation; if no
                // inventory item is found, OnPlacedItem skips the null and the view stays empty.
                OnPlacedItem(AbstractFacade<InventoryFacade>.Instance.GetItemByBlueprintId(_spot.BlueprintId), false);
            }
        }

        public override void OnTap()
        {
            if (IsPlacing)
            {
                // The spot and model are in an animation state
                return;
            }
            
            // In selection mode an idle spot of allowed rarity takes the item at once, an occupied
            // one asks for confirmation first, and a disallowed rarity ignores the tap.
            if (_isInSelectionState)
            {
                if (_rarityAllowed)
                {
                    if (_spot.IsIdle)
                    {
                        if (_onSpotTap != null)
                        {
                            _onSpotTap(this);
                        }
                    }
                    else
                    {
                        OpenReplaceItemPopUpAndPlace();
                    }
                }
            }
            else
            {
                // Outside selection mode, an idle non-shiny spot reports null, an idle shiny spot
                // does nothing and a productive spot opens the options tooltip.
                if (_spot.IsIdle)
                {
                    if (!_spot.IsShiny && _onSpotTap != null)
                    {
                        _onSpotTap(null);
                    }
                }
                else
                {
                    OnShowOptions();
                }
            }
        }

        private void OnShowOptions()
        {
            if (!AbstractFacade<BaseFacade>.Instance.AreTooltipsEnabled())
                return;
           
            // The tooltip is not offered while the base-building state is collecting.
            if(MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().IsCollecting) return;
            // Scrolls to this spot and opens the popup from the completion callback, so the
            // tooltip is placed after the scroll.
            AbstractFacade<BaseFacade>.Instance.ScrollToSpot(_spot.Patch.Lot.Id, _spot.Patch.Id, _spot.Id,ShowOptionsPopup,0.3f,false);  
        }

        private void OpenReplaceItemPopUpAndPlace()
        {
            ConfirmationPopup.Show("REPLACE_MODEL", "REPLACE_MODEL", (popup, result) =>
            {
                // Only an OK result hands the spot to the callback; any other result leaves it as
                // it is.
                if (result == UIPopupResult.OK && _onSpotTap != null)
                {
                    _onSpotTap(this);
                }
            });
        }

        private void ShowOptionsPopup()
        {
            // Replace reuses the tap callback, Remove stops the spot, and the height offset comes
            // from the blueprint size.
            var parameters = new UI.Popups.BasePopup.SpotOptionsTooltipParameters
            {
                Target = transform,
                OnReplace = ReplaceItem,
                OnRemove = RemoveItem,
                Spot = _spot,
                TooltipHightOffset = ActionsTooltipPositionOffset()
            };

            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("PopupToolTipOptionsShort", parameters);
        }

        private void ReplaceItem()
        {
            if (_onSpotTap != null)
            {
                _onSpotTap(this);
            }
        }

        private void RemoveItem()
        {
            // Read before StopSpot so the removal event describes the model being removed,
            // whatever the spot holds when the callback runs.
            string blueprintId = _spot.BlueprintId;
            ModelRarity rarity = _spot.Rarity;

            GameInstances.commandsManager.StopSpot(_spot.Id, validation =>
            {
                if (validation.Success)
                {
                    SendRemoveEvent(blueprintId, rarity);
                    // On a failed validation neither the analytics nor the view change.
                    OnRemovedItem();
                }
            });
        }

        public void OnRemovedItem()
        {
            // Clearing the definition makes ActionsTooltipPositionOffset return zero for this
            // spot.
            _bpDefinition = null;
            SetInactiveStateView();
            _modelSprite.sprite = null;
            SpawnFx("FXExplosionRemoveModel");
        }

        public void PlaceItem(InventoryItem item)
        {
            // Set before the command so taps are ignored during the round trip; a failure clears
            // it here, while success leaves it to PlaceFinished or to a failed load.
            IsPlacing = true;
            // Decides between the replace and place analytics events; the previous model id is
            // only known for a productive spot.
            bool wasActive = _spot.State == SpotState.Productive;
            var prevModelId = wasActive ? _spot.BlueprintId : null;
            GameInstances.commandsManager.StartSpot(_spot.Id, item.ModelId, item.Type, validation =>
            {
                if (validation.Success)
                {
                    SendPlaceEvent(item, wasActive, prevModelId);
                    OnPlacedItem(item, true);
                }
                else
                {
                    IsPlacing = false;
                }
            });
        }

        private void SendPlaceEvent(InventoryItem item, bool wasActive, string prevModelId)
        {
            if (wasActive)
            {
                // Read before the flag is set, so the first replace reports true; the flag is then
                // set locally and registered so later events report false.
                var isFirst = !AbstractFacade<PlayerFacade>.Instance.GetStats().HasEverReplacedModel;
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_BB_REPLACE_MODEL,
                    MetricsDataGenerator.DataForReplaceModel(item.BlueprintId, item.Rarity, _spot.Id, prevModelId,
                        isFirst));
                if (!AbstractFacade<PlayerFacade>.Instance.GetStats().HasEverReplacedModel)
                {
                    AbstractFacade<PlayerFacade>.Instance.GetStats().HasEverReplacedModel = true;
                    GameInstances.commandsManager.RegisterReplaceModelFirstTime();
                }
            }
            else
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_BB_PLACE_MODEL,
                    MetricsDataGenerator.DataForPlaceModel(item.BlueprintId, item.Rarity, _spot.Id));
            }
        }
 
        private void SendRemoveEvent(string blueprintId, ModelRarity rarity)
        {
            // Same first-time pattern as replacement: the flag is read for the event, then set and
            // registered.
            var isFirst = !AbstractFacade<PlayerFacade>.Instance.GetStats().HasEverRemovedModel;
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_BB_REMOVE_MODEL,
                MetricsDataGenerator.DataForRemoveModel(blueprintId, rarity, _spot.Id, isFirst));
            if (!AbstractFacade<PlayerFacade>.Instance.GetStats().HasEverRemovedModel)
            {
                AbstractFacade<PlayerFacade>.Instance.GetStats().HasEverRemovedModel = true;
                GameInstances.commandsManager.RegisterRemoveModelFirstTime();
            }
        }

        private void OnPlacedItem(InventoryItem item, bool showAnim)
        {
            if (item != null)
            {
                // showAnim is true for a new placement and false when InitView restores an
                // existing model.
                StartCoroutine(LoadTexture(item.BlueprintId, item.BlueprintVersion, showAnim));
            }
        }

        private Vector3 ActionsTooltipPositionOffset()
        {
            if (_bpDefinition == null) return Vector3.zero; 
            // Example: Height 20 and Depth 30 give max(10, 15) = 15, times 0.1, so the tooltip
            // sits 1.5 units up.
            Vector3 result = Mathf.Max(_bpDefinition.Height * 0.5f, _bpDefinition.Depth * 0.5f) * Vector3.up * 0.1f;
            return result;
        }

        public void ShowSelectionState(bool selected, string blueprintId)
        {
            _isInSelectionState = selected;

            // Selection with a blueprint id shows Selection or Inactive by rarity; anything else
            // resets to Inactive for idle spots.
            if (selected && !string.IsNullOrEmpty(blueprintId))
            {
                _rarityAllowed = IsRarityAllowed(blueprintId);

                if (_rarityAllowed)
                {
                    PlayAnim(Selection);
                }
                else
                {
                    SetInactiveStateView();
                }
            }
            else if (_spot.IsIdle)
            {
                SetInactiveStateView();
            }
            else
            {
                // A productive spot leaving selection returns to Active unless a texture load is
                // running, which picks its own state.
                if (!_isPlacingItem)
                {
                    ClearFxs();
                    PlayAnim(Active);
                }
            }
        }

        private bool IsRarityAllowed(string blueprintId)
        {
            var item = AbstractFacade<InventoryFacade>.Instance.GetItemByBlueprintId(blueprintId);
            // Shiny spots accept only SHINY items; other spots accept every rarity except SHINY.
            return (_spot.IsShiny && item.Rarity == ModelRarity.SHINY) ||
                   (!_spot.IsShiny && item.Rarity != ModelRarity.SHINY);
        }

        private void PlayAnim(string anim)
        {
            if (_animator != null)
            {
                _animator.Play(anim);
            }

        }

        private void SetInactiveStateView()
        {
            ClearFxs();
            PlayAnim(Inactive);
        }

        private IEnumerator LoadTexture(string blueprintId, int blueprintVersion, bool showAnim = false)
        {
            _isPlacingItem = true;
            
            // Taken before the loads, so load time counts toward the delay: a 0.2 s load waits
            // about 0.3 s more, a 0.6 s load waits none.
            var startingTime = Time.time;
            
            AsyncResult<Texture2D> getTexture = BlueprintsManager.GetBlueprintTexture(blueprintId, blueprintVersion);
            // Texture and definition are fetched one after the other; both must succeed before
            // anything is shown.
            yield return getTexture;

            AsyncResult<BlueprintDefinition> getBlueprintDefinition =
                MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(blueprintId, blueprintVersion);
            yield return getBlueprintDefinition;
            
            if (getTexture.Success && getBlueprintDefinition.Success)
            {
                _bpDefinition = getBlueprintDefinition.Data;
                ClearFxs();
                
                if (showAnim)
                {
                    while (Time.time - startingTime < PlaceModelDelay)
                        yield return null;

                    PlayAnim(Placing);
                    SpawnPlacingFx();
                }
                else
                {
                    PlayAnim(Active);
                }
                
                Texture2D texture = getTexture.Data;
                if (_modelSprite != null)
                {
                    _hasTexture = true;
                        
                    _modelSprite.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                        new Vector2(0.5f, 0.5f - (_bpDefinition.Height * 0.01f)));
                    // Normalizes to a 256-pixel-wide texture: a 512-wide texture scales by 0.5.
                    _modelSprite.transform.localScale = _modelStartSize * (256f / _modelSprite.sprite.texture.width);

                    var maxSide = Mathf.Max(_bpDefinition.Width, Mathf.Max(_bpDefinition.Height, _bpDefinition.Depth));
                    // Scales by the largest side divided by 10, capped at 2: a largest side of 15
                    // turns 0.5 into 0.75, while a side of 30 is capped at 2 and gives 1.0.
                    _modelSprite.transform.localScale = _modelSprite.transform.localScale * Mathf.Min(2f, maxSide / 10f);
                }
            }
            else
            {
                Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId,
                    getTexture.ErrorCode, getTexture.ErrorMessage);
                // No Placing clip will play and fire placeFinished, so the placement flag is
                // cleared here instead.
                if (showAnim)
                {
                    IsPlacing = false;
                }
            }

            // Reached on success and failure alike, so selection updates resume either way.
            _isPlacingItem = false;
        }

        private void SpawnPlacingFx()
        {
            SpawnFx(_spot.IsShiny ? "FXCubosExplosionSpotShiny" : "FXCubosExplosionSpot");
            // Shakes the camera through the task system with a parameter of 0.8.
            TaskConfiguredManager.Instance.Execute("ShakeCamera", new TaskParams<float>(0.8f));
            PlaySound(PlaceModelSound);
        }

        private void PlaceFinished()
        {
            IsPlacing = false;

            if (modelPlacedHandler != null)
            {
                modelPlacedHandler(this);
            }
        }

        private void SpawnFx(string prefabName)
        {
            // The previous effect is destroyed after 2 seconds so it can finish while the new one
            // starts.
            Destroy(_currentFx, 2f);
            string path = string.Format("{0}{1}", "Particles/Map/", prefabName);
            _currentFx = Instantiate(AssetsManager.LoadPrefab(path));
            _currentFx.transform.SetParent(transform, false);
        }

        private void ClearFxs()
        {
            // Unlike SpawnFx, this destroys the current effect immediately.
            Destroy(_currentFx);
        }

        private void OnDestroy()
        {
            UnregisterComponent();
        }

        private static void PlaySound(string soundFxName)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Fx/", soundFxName)), 1f);
        }
        
        public string ComponentId
        {
            get { return _spot.Id; }
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// RunTweens and StopTweens do nothing; animation requests arrive through DoAnimation.
        /// </summary>
        public void RunTweens(bool forward = true, Action onComplete = null)
        {
            
        }

        public void StopTweens()
        {

        }

        public void RegisterComponent()
        {
            GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(ComponentId, this);
        }

        public void UnregisterComponent()
        {
            // The manager may already be gone during teardown, so it is checked before
            // unregistering.
            if (GameTaskTriggersManager.GetInstance() != null)
            {
                GameTaskTriggersManager.GetInstance().UnregisterAnimableComponent(ComponentId);    
            }
            
        }

        public void DoAnimation(string animId)
        {
            Debug.Log("Animating Stage");
            // animId is ignored; every request plays the same pulse.
            CenteredGrowPingPong(gameObject);
        }

        private void CenteredGrowPingPong(GameObject go)
        {
            float animationTime = 0.7f;    

            // Grows the spot by 10% and raises it 0.034 units, easing there and back in 0.7
            // seconds.
            TweenScale.Begin(go, animationTime, go.transform.localScale * 1.1f)
                .SetPlayMethod(Tweener.Method.EaseInOut)
                .SetPlayStyle(Tweener.Style.PingPong);

            TweenPosition.Begin(go, animationTime,
                    new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 0.034f,
                        go.transform.localPosition.z))
                .SetPlayMethod(Tweener.Method.EaseInOut)
                .SetPlayStyle(Tweener.Style.PingPong);   
        }

        public bool IsInitialized()
        {
            // Idle spots count as ready at once; productive ones only after a sprite has been
            // built.
            return _spot.IsIdle || _hasTexture;
        }
    }
}
