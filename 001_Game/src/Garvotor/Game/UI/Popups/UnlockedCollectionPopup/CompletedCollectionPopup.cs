/*
 * Announcement shown when a collection is completed. Init looks up the player's collection by id,
 * shows its name, starts loading the "<id>_completed" texture through an observable, and plays the
 * open clip. The close button only plays the close clip; its "CloseAnimEnd" event then calls the
 * base Close. Confirm closes at once and opens CollectionPreviewPopup for the same collection,
 * passing the three callbacks through unchanged.
 */
using System;
using System.Collections.Generic;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Blueprints;
using Game.Facades;
using Game.UI;
using Game.Utils;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Vector2 = UnityEngine.Vector2;

namespace Garvotor.Game.UI.Popups.UnlockedCollectionPopup
{
    public class CompletedCollectionPopupParameters : UIPopupParameters
    {
        public string CollectionId;
        public Action<string, int, string, List<PreviewItemData>> onPreviewInventoryModel;
        public Action<string, string, string> onPreviewShinyModel;
        public Action<string, string> onBuildShiny;
    }

    public class CompletedCollectionPopup : UIPopup
    {
        CompletedCollectionPopupParameters _completedCollectionPopupParameters;
        private global::Game.Data.Player.Collections.UserCollection _userCollection;

        public const string POPUP_NAME = "CompletedCollectionPopup";
        public Button ConfirmButton;
        /// <summary>
        /// This field hides the inherited Close method, so the code calls base.Close explicitly to
        /// close the popup.
        /// </summary>
        public Button Close;
        public TextMeshProUGUI CollectionNameText;
        public Image CollectionImage;
        public GameObject SpinnerLoaderImage;
        public AnimationEventListener AnimationEventListener;
        public Animator animator;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);
            // The parameters must be CompletedCollectionPopupParameters, or the cast throws.
            _completedCollectionPopupParameters = (CompletedCollectionPopupParameters) parameters;
            _userCollection = GetUserCollection(_completedCollectionPopupParameters.CollectionId);
            CollectionNameText.text = _userCollection.DisplayName;
            SetImageTexture();
            animator.Play("CollectionCompletedOpen");
            ConfirmButton.onClick.AddListener(GoToCollection);
            this.Close.onClick.AddListener(OnClose);
            AnimationEventListener.AddAction("CloseAnimEnd", base.Close);
        }

        private void OnClose()
        {
            animator.Play("CompletedCollectionClose");
        }

        private void SetImageTexture()
        {
            // Until the texture arrives, the spinner stays visible and the image keeps its
            // starting colour. On arrival, a centred full-texture sprite replaces it, the colour
            // is set to white and the spinner is hidden.
            MonoBehaviourSingleton<BlueprintsManager>.Instance
                .GetCompletedCollectionTexture(_userCollection.CollectionId + "_completed").Subscribe(
                    texture2D =>
                    {
                        CollectionImage.sprite = Sprite.Create(texture2D,
                            new Rect(0, 0, texture2D.width, texture2D.height),
                            new Vector2(0.5f, 0.5f));
                        CollectionImage.color = Color.white;
                        SpinnerLoaderImage.SetActive(false);
                    });
        }

        private global::Game.Data.Player.Collections.UserCollection GetUserCollection(string collectionId)
        {
            return PlayerFacade.Instance.GetPlayer().GetCollectionById(collectionId);
        }

        private void GoToCollection()
        {
            // This popup is closed before the collection preview is shown.
            base.Close();
            var parameters = new CollectionPreviewPopupParameters()
            {
                UserCollection = _userCollection,
                onPreviewShinyModel = _completedCollectionPopupParameters.onPreviewShinyModel,
                onPreviewInventoryModel = _completedCollectionPopupParameters.onPreviewInventoryModel,
                onBuildShiny = _completedCollectionPopupParameters.onBuildShiny
            };
            Garvotor.Utils.MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(CollectionPreviewPopup.POPUP_NAME,
                parameters);
        }
    }
}
