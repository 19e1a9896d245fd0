/*
 * Shows one player collection as a cell. It has a locked state when no collection is given, and
 * otherwise shows a thumbnail, found/total counts, a localized name and status badges. Setup is
 * the entry point and can be called again on the same view. It swaps the collection, rewires the
 * button, re-registers the view with the task-trigger manager under the collection id, and then
 * calls OnVisible. OnVisible starts a thumbnail download on the shared coroutine runner and
 * refreshes the labels. Registration state is tracked in _isAnimableComponentRegistered so that
 * Setup and OnDestroy unregister at most the id that was registered.
 */
using System;
using System.Collections;
using Garvotor.Localization;
using Garvotor.Utils;
using Game.Blueprints;
using Game.Data.Player.Collections;
using Game.TaskTriggers;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class CollectionItemView : MonoBehaviour, ICellIndexable, IAnimableComponent
    {
        public int CurrentIndex { get; private set; }
        
        public Image Thumb;
        public GameObject ImgLoader;
        public GameObject CollectionContainer;
        public GameObject LockedContainer;
        public Image StatusStroke;
        public GameObject ChangesBadge;
        public GameObject ClaimedBadge;
        public TextMeshProUGUI[] TotalQuantityTexts;
        public TextMeshProUGUI[] CurrentQuantityTexts;
        public Button CollectionBtn;
        public Color CompletedColor;
        public Color ClaimedColor;

        /// <summary>
        /// Null means the cell shows the locked placeholder; ComponentId reads this field, so it
        /// must be set before any register or unregister call that depends on it.
        /// </summary>
        private UserCollection _collection;
        private Sprite _sprite;
        /// <summary>
        /// Set when a download starts and cleared only by Setup, so OnVisible starts no second
        /// download for the same collection.
        /// </summary>
        private bool _loadingSprite;

        private LabelLocalization[] _labels;
        /// <summary>
        /// Reused placeholder map for the label templates; only the "name" key is written.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string,object> _replace = new System.Collections.Generic.Dictionary<string,object>();
        
        private void Awake()
        {
            // Locked is the default until Setup supplies a collection.
            LockedContainer.gameObject.SetActive(true);
            CollectionContainer.gameObject.SetActive(false);
        }

        public void Setup(UserCollection collection, Action<string> OnCollectionClicked)
        {
            LockedContainer.gameObject.SetActive(collection == null);
            CollectionContainer.gameObject.SetActive(collection != null);
            // Unregistering must run before _collection is replaced, because ComponentId is read
            // from _collection and would otherwise name the new collection instead of the
            // registered one.
            if (_isAnimableComponentRegistered)
            {
                UnregisterComponent();
                _isAnimableComponentRegistered = false;
            }
            _collection = collection;

            // A null collection leaves the view locked and unregistered, so ComponentId is never
            // read with a null collection.
            if (!HasCollection())
            {
                return;
            }
            
            // Clearing the cached sprite and flag makes OnVisible download the thumbnail for the
            // new collection.
            _loadingSprite = false;
            _sprite = null;

            // Removing old listeners first keeps exactly one click handler when the view is set up
            // again.
            CollectionBtn.onClick.RemoveAllListeners();
            CollectionBtn.onClick.AddListener(() =>
            {
                OnCollectionClicked(_collection.CollectionId);
                MarkAsSeenAndCheckChanges();
            });
            // && binds tighter than ||, so the badge shows for a completed but unclaimed
            // collection, or for any collection with changes; for example, completed, claimed and
            // no changes hides it.
            ChangesBadge.SetActive(_collection.IsCompleted && !_collection.Claimed || _collection.HasChanges);
            ClaimedBadge.SetActive(_collection.Claimed);
            // The stroke appears only for completed collections, and its color tells claimed apart
            // from completed.
            StatusStroke.gameObject.SetActive(_collection.IsCompleted);
            StatusStroke.color = _collection.Claimed ? ClaimedColor : CompletedColor;
            
            RegisterComponent();
            
            OnVisible();
        }

        private bool HasCollection()
        {
            return _collection != null;
        }

        /// <summary>
        /// Runs after the click callback; MarkAsSeen may clear HasChanges, so the badge uses the
        /// same formula as Setup.
        /// </summary>
        private void MarkAsSeenAndCheckChanges()
        {
            _collection.MarkAsSeen();
            ChangesBadge.SetActive(_collection.IsCompleted && !_collection.Claimed || _collection.HasChanges);
        }

        private void OnVisible()
        {
            // The loader is shown and the thumbnail hidden until a sprite is available.
            ImgLoader.SetActive(true);
            Thumb.gameObject.SetActive(false);
            if (!_loadingSprite)
            {
                if (_sprite != null)
                {
                    Thumb.gameObject.SetActive(true);
                }
                else
                {
                    _loadingSprite = true;
                    // The coroutine runs on the shared runner, not on this component, so it keeps
                    // going if this view is disabled. The URL is ResourcesUrl, a slash, the
                    // collection id and ".png".
                    GameInstances.coroutineRunner.StartCoroutine(
                        LoadTexture(_collection.CollectionId, $"{_collection.ResourcesUrl}/{_collection.CollectionId}.png"));
                }
            }

            RefreshText();
            RefreshState();
        }

        /// <summary>
        /// Waits for the blueprint manager's request. On success it builds a sprite with a centered
        /// pivot from the whole texture and swaps the loader for the thumbnail. On failure it only
        /// logs the URL and error.
        /// </summary>
        private IEnumerator LoadTexture(string collectionId, string collectionIconUrl)
        {
            var getTexture = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetCollectionThumbnail(collectionId, collectionIconUrl);
            
            yield return getTexture;

            if (getTexture.Success) 
            {
                var tex = getTexture.Data;
                _sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

                // A destroyed Unity object compares equal to null, so the UI is touched only while
                // the image still exists; the sprite is still cached either way.
                if (Thumb != null)
                {
                    Thumb.sprite = _sprite;
                    Thumb.gameObject.SetActive(true);
                    ImgLoader.SetActive(false);
                }
            }
            else
            {
                Debug.LogErrorFormat("Error getting collection texture {0}: {1} - {2}", collectionIconUrl, getTexture.ErrorCode, getTexture.ErrorMessage);
            }
        }

        private void RefreshText()
        {
            foreach (var text in TotalQuantityTexts)
            {
                // The total is written with a leading slash, for example "/12" for twelve
                // blueprints.
                text.text = string.Format("/{0}", _collection.Blueprints.Count);
            }
            foreach (var text in CurrentQuantityTexts)
            {
                // "00" pads to two digits: 7 becomes "07", and 123 stays "123".
                text.text = _collection.BlueprintsFound.ToString("00");
            }

            _replace["name"] = _collection.DisplayName;
            
            // The first call finds the template labels under this object and caches them; later
            // calls refresh only the cached set.
            if (_labels == null)
            {
                _labels = LocalizationHelper.RefreshTemplateLabels(gameObject, _replace);
            }
            else
            {
                LocalizationHelper.RefreshTemplateLabels(_labels, _replace);
            }
        }

        private void RefreshState()
        {
        }

        public void SetScrollCellIndex(int idx)
        {
            CurrentIndex = idx;
        }

        /// <summary>
        /// True from RegisterComponent until Setup clears it; OnDestroy reads it to decide whether
        /// to unregister.
        /// </summary>
        private bool _isAnimableComponentRegistered = false;

        private void OnDestroy()
        {
            if (_isAnimableComponentRegistered)
            {
                UnregisterComponent();
            }
        }

        public string ComponentId => _collection.CollectionId;

        public void OnTap()
        {
        }

        /// <summary>
        /// Returns the collection container, not this component's own object.
        /// </summary>
        public GameObject GetGameObject()
        {
            return CollectionContainer;
        }

        public void RunTweens(bool forward = true, Action onComplete = null)
        {

        }

        public void StopTweens()
        {

        }

        /// <summary>
        /// The flag is set before registering so that Setup or OnDestroy later unregisters this id.
        /// </summary>
        public void RegisterComponent()
        {
            _isAnimableComponentRegistered = true;
            GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(ComponentId, this);
        }

        public void UnregisterComponent()
        {
            // Unregistering is skipped when GetInstance returns null.
            if (GameTaskTriggersManager.GetInstance() != null)
            {
                GameTaskTriggersManager.GetInstance().UnregisterAnimableComponent(ComponentId);
            }
        }

        public void DoAnimation(string animId)
        {

        }
    }
}
