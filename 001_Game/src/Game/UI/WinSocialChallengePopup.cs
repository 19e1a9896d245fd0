/*
 * Result popup for a won social challenge. Init fills in the friend's name and the challenge
 * title, starts downloading the friend's thumbnail while the spinner shows, and renders the won
 * model into a portrait. Continue runs the caller's action and then closes with OK; the portrait
 * is removed when the popup starts closing.
 */
using System;
using Assets.Scripts.Game.Data.Challenge;
using Garvotor.Game.Social.Facebook;
using Garvotor.UI;
using Game.Data;
using Game.GameData;
using Game.Social;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class WinSocialChallengePopup : UIPopup
    {
        public const string POPUP_NAME = "WinSocialChallengePopup";

        public Button ContinueButton;
        public RawImage Portrait;
        public RenderTexture Texture;
        public Image FriendThumbnail;
        public Image Spinner;
        public TextMeshProUGUI FriendName;
        public TextMeshProUGUI DisplayName;
        
        private SocialFriend _socialFriend;
        private bool _actionsEnabled;
        
        private ModelPortraitManager _preview;
        private Action _onContinue;

        public override bool UseBlocker => false;

        protected override void OnPopupAwake()
        {
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            _actionsEnabled = true;
            var winPopupParameters = (WinPopupParameters) parameters;
            SetContinueBtnListener();
            // The challenge must be a SocialChallengeDefinition; otherwise the as cast yields null
            // and the next line throws.
            var smChallenge = winPopupParameters.ChallengeDef as SocialChallengeDefinition;
            FriendName.text = smChallenge.SocialFriend.Name;
            DisplayName.text = smChallenge.DisplayName;
            _onContinue = winPopupParameters.OnContinue;

            // The download runs as a coroutine on this popup, so it stops if the popup's object is
            // destroyed first.
            StartCoroutine(FacebookService.DownloadOrCreateThumbnail(smChallenge.SocialFriend, OnThumbnailDownloaded));
            CreateModelPortraitManager(winPopupParameters.BpDef);
        }

        private void SetContinueBtnListener()
        {
            ContinueButton.onClick.AddListener(OnContinue);
        }
        
        private void OnContinue()
        {
            // The continue action runs before the close starts; WinRandomPopup instead runs it
            // after closing.
            _onContinue();
            CloseOk();
        }

        private void CreateModelPortraitManager(BlueprintDefinition bpDef)
        {
            _preview = ModelPortraitManager.Create();

            _preview.BuildModel(bpDef);
            _preview.ShowFromCamera(Texture, Portrait);
        }
        
        private void CloseOk()
        {
            ClosePopup(UIPopupResult.OK);
        }

        protected override void OnClosing()
        {
            // Removes the portrait model before the base closing steps run.
            _preview.Remove();
            base.OnClosing();
        }

        private void OnThumbnailDownloaded(Texture2D texture)
        {
            // A null texture leaves the spinner visible and the thumbnail hidden.
            if (texture != null)
            {
                // The sprite covers the whole texture, with a centered pivot.
                FriendThumbnail.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                    new Vector2(0.5f, 0.5f));
                Spinner.gameObject.SetActive(false);
                FriendThumbnail.gameObject.SetActive(true);
            }
        }
    }
}
