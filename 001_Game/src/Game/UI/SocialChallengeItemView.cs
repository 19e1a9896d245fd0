/*
 * One row in the social newsfeed, showing a received challenge with the sender's name and avatar.
 * Setup shows a nameless copy of the sender first, then asks Facebook for the full friend. When
 * that arrives, it refreshes the name and downloads the thumbnail. Pressing the button fetches the
 * challenge's blueprint. On success it switches the game to gameplay with a social challenge
 * definition and then calls the owner's execute callback.
 */
using System;
using Assets.Scripts.Game.Data.Challenge;
using Garvotor.Game.Social.Facebook;
using Garvotor.Game.UserChallenges;
using Garvotor.Utils;
using Game.GameData;
using Game.Logic;
using Game.Logic.Gameplay.GameModes;
using Game.Social;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Game.UI
{
    public class SocialChallengeItemView : MonoBehaviour, ICellIndexable
    {
        public Button ExecuteBtn;
        public TextMeshProUGUI NameText;
        public Image AvatarImg;
        public Image Spinner;

        SocialChallenge _socialChallenge;
        Action<SocialChallenge> _onExecute;
        SocialFriend _socialFriend;

        public int CurrentIndex { get; private set; }

        public delegate void ChangedEventHandler(string challengeId);

        public event ChangedEventHandler CompletedChallenge;

        public void Setup(SocialChallenge socialChallenge, Action<SocialChallenge> onExecute)
        {
            _onExecute = onExecute;
            _socialChallenge = socialChallenge;
            // A placeholder with the same id and network but an empty name, so the name text stays
            // blank until the Facebook lookup completes.
            _socialFriend = new SocialFriend(socialChallenge.SocialFriend.SocialId, string.Empty, socialChallenge.SocialFriend.SocialNetwork, string.Empty);

            ExecuteBtn.onClick.AddListener(OnExecute);

            FacebookService.GetFriend(_socialChallenge.SocialFriend.SocialId, OnFriendRequestComplete);

            RefreshText();
        }

        void OnFriendRequestComplete(SocialFriend socialFriend)
        {
            _socialFriend = socialFriend;
            RefreshText();
            // The coroutine runs on this component, so it stops if the row's GameObject is
            // destroyed or deactivated before the download finishes.
            StartCoroutine(FacebookService.DownloadOrCreateThumbnail(_socialFriend, OnThumbnailDownloaded));
        }

        void OnExecute()
        {
            // No failure callback is passed, so a failed blueprint fetch leaves the row as it is
            // and the game state unchanged.
            GameInstances.commandsManager.GetPersonalBlueprint(_socialChallenge.BlueprintId, OnGetBlueprintSuccess, null);
        }

        void OnGetBlueprintSuccess(BlueprintDefinition blueprintDefinition)
        {
            // Passing the event from inside the class hands over its current delegate, so only
            // handlers subscribed before this moment receive the completed challenge id. The value
            // is null when no handler is subscribed.
            var socialChallengeDefinition = new SocialChallengeDefinition(GetSocialChallengeWithSocialInfo(), CompletedChallenge);
            var gameplayMechanicFactory = new GameplayMechanicFactory();
            var param = new GameStateGamePlayParameters(GameState.BaseBuilding, socialChallengeDefinition, blueprintDefinition, gameplayMechanicFactory.GetDefaultGameModeDefinition(), null);

            GameLogic gameLogic = MonoBehaviourSingleton<GameLogic>.Instance;
            gameLogic.SwitchToStateWithLoader(GameState.GamePlay, param);

            // Runs after the state switch has been requested; the newsfeed popup closes itself in
            // this callback.
            _onExecute(_socialChallenge);
        }

        /// <summary>
        /// Rebuilds the challenge with the friend looked up from Facebook, keeping the original id
        /// and blueprint fields.
        /// </summary>
        SocialChallenge GetSocialChallengeWithSocialInfo()
        {
            return new SocialChallenge(_socialFriend, _socialChallenge.BlueprintId, _socialChallenge.BlueprintVersion, _socialChallenge.DisplayName, _socialChallenge.Id);
        }

        void RefreshText()
        {
            NameText.text = _socialFriend.Name;
        }

        /// <summary>
        /// The popups read this index in OnItemCreated to pick the data element for the cell, so it
        /// has to be set before that.
        /// </summary>
        public void SetScrollCellIndex(int idx)
        {
            CurrentIndex = idx;
        }

        void OnThumbnailDownloaded(Texture2D texture)
        {
            // A null texture leaves the spinner showing and the avatar hidden.
            if (texture != null)
            {
                var thumbnail = new AsyncResult<Texture>();
                thumbnail.FillData(texture);
                // The sprite covers the whole texture and has its pivot at the centre.
                AvatarImg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                Spinner.gameObject.SetActive(false);
                AvatarImg.gameObject.SetActive(true);
            }
            RefreshText();
        }
    }
}
