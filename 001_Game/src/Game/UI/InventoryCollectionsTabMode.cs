/*
 * Shows the player's collections as pooled item views inside a loop scroll and opens a preview
 * popup when one is clicked. Initialize must run before any click, because it builds the popup
 * parameters from the model and shiny actions. Start reads the player's collections, instantiates
 * a fixed number of containers and sets up one container per collection. It then shows the
 * empty-state text when the player has no collections. A click looks the collection up by id,
 * stores it on the shared parameters object and shows the preview popup, hiding the other popups.
 */
using System.Collections.Generic;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Data.Player.Collections;
using Game.PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class InventoryCollectionsTabMode : MonoBehaviour
    {
        /// <summary>
        /// Number of containers created whatever the collection count; containers past the last
        /// collection are left without Setup.
        /// </summary>
        private const int MAX_ITEMS = 9;
        private const string COLLECTION_ITEM_PREFAB = "CollectionItem";
        public LoopVerticalScrollRect VerticalScrollRect;
        public GameObject NoModelsText;

        private List<UserCollection> _userCollections;
        /// <summary>
        /// Built once in Initialize and reused for every click; only its UserCollection is replaced
        /// each time.
        /// </summary>
        private CollectionPreviewPopupParameters _collectionPopupParameters;

        public void Initialize(InventoryModelActions modelActions, InventoryShinyModelActions shinyModelActions)
        {
            _collectionPopupParameters = new CollectionPreviewPopupParameters
            {
                onPreviewInventoryModel = modelActions.OnPreviewModel,
                onPreviewShinyModel = shinyModelActions.OnPreviewShinyModel,
                onBuildShiny = shinyModelActions.OnBuildShinyModel
            };
        }

        private void Start()
        {
            _userCollections = Player.Instance.Collections.Collections;
            LoadUserCollections();
            NoModelsText.SetActive(_userCollections.Count==0);
        }

        private void LoadUserCollections()
        {
            var containers = InstantiateCollectionContainers(MAX_ITEMS);

            for (var i = 0; i < _userCollections.Count; i++)
            {
                containers[i].Setup(_userCollections[i], OnCollectionClicked);
            }
        }

        private List<CollectionItemView> InstantiateCollectionContainers(int count)
        {
            // Resolves to "Prefabs/Popups/Inventory/CollectionItem".
            var path = string.Format("{0}{1}", "Prefabs/Popups/Inventory/",
                                     COLLECTION_ITEM_PREFAB);
            
            var prefab = AssetsManager.LoadPrefab(path);
            // Every instance is parented under the scroll content, in creation order.
            var result = new List<CollectionItemView>();
            for (var i = 0; i < count; i++)
            {
                var go = Instantiate(prefab, VerticalScrollRect.content.transform);
                var containerComponent = go.GetComponent<CollectionItemView>();
                result.Add(containerComponent);
            }

            return result;
        }

        private void OnCollectionClicked(string collectioId)
        {
            // List.Find returns null when no collection has the id, so the popup then receives a
            // null UserCollection.
            _collectionPopupParameters.UserCollection = _userCollections.Find(col => col.CollectionId == collectioId);
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("CollectionPreviewPopup",
                                                                 _collectionPopupParameters,
                                                                 UIPopupShowMode.HIDE_OTHERS);
        }
    }
}
