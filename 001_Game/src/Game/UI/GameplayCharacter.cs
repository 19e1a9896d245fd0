/*
 * Picks and shows the guide character's feedback lines during gameplay. The message lists load on
 * the first progress update or wrong placement, keyed by the challenge text id. Positive lines
 * play in order as the correct-voxel percent passes each threshold, and negative lines play in
 * order on wrong voxels. Nothing new shows while GameplayCharacterMessages reports a message
 * active, and each list stops when used up.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Utils;
using Game.Facades;
using static Game.GameData.ChallengeDefinition;
using Game.Localization;
using Game.Logic.Gameplay;
using UnityEngine;

namespace Game.UI
{
    public class GameplayCharacter : MonoBehaviour
    {
        public GameplayCharacterEmotions CharacterEmotions;
        public GameplayCharacterMessages CharacterMessages;

        GameplayData _gameplayData;

        GameMode _modelType;
        int _positiveMessagesIndex;
        List<string> _positiveMessages;
        int _negativeMessagesIndex;
        List<string> _negativeMessages;
        /// <summary>
        /// Thresholds in percent of correct voxels: index i gates positive message i.
        /// </summary>
        float[] _positivePercents;
        /// <summary>
        /// Set by SetupMessage. Reset leaves it set, so the loaded lists stay and only the indices
        /// restart.
        /// </summary>
        bool _initialized;

        protected PlayerFacade PlayerFacade { get { return AbstractFacade<PlayerFacade>.Instance; } }

        
        /// <summary>
        /// Must run before UpdateMessage or OnIncorrectVoxelPlaced, because both read
        /// _gameplayData.
        /// </summary>
        public void Initialize(GameMode modelType, GameplayData gameplayData)
        {
            _modelType = modelType;
            _gameplayData = gameplayData;
        }

        public void Reset()
        {
            CharacterMessages.IsMessageActive = false;
            _positiveMessagesIndex = 0;
            _negativeMessagesIndex = 0;
        }

        /// <summary>
        /// The literal id "random" loads random feedback texts; any other id loads that challenge's
        /// lists.
        /// </summary>
        void SetupMessage(string challengeTextId)
        {
            _positiveMessagesIndex = 0;
            _negativeMessagesIndex = 0;
            _positiveMessages = new List<string>();
            _negativeMessages = new List<string>();
            if (challengeTextId.Equals("random"))
            {
                MonoBehaviourSingleton<GameLocalizationManager>.Instance
                    .GetRandomFeedbackTexts(challengeTextId, ref _positiveMessages, ref _negativeMessages);
            }
            else
            {
                MonoBehaviourSingleton<GameLocalizationManager>.Instance
                    .GetGameplayFeedbackTexts(challengeTextId, ref _positiveMessages, ref _negativeMessages);
            }
            InitializePositiveMessagesPercents(challengeTextId);
            _initialized = true;
            CharacterMessages.IsMessageActive = false;
        }

        /// <summary>
        /// Up to three messages use 30/60/90, four use four thresholds, and five or more use five,
        /// so any lines past the fifth never show. The tutorial blueprint uses three thresholds
        /// near completion.
        /// </summary>
        void InitializePositiveMessagesPercents(string challengeTextId)
        {
            if (_modelType == GameMode.TUTORIAL && challengeTextId == Logic.Gameplay.Constructor.GameplayTutorial.SCREENY_BLUEPRINT_ID)
            {
                _positivePercents = new float[] { 98.85f, 99.23f, 99.61f };
            }
            else if (_positiveMessages.Count <= 3)
            {
                _positivePercents = new float[] { 30f, 60f, 90f };
            }
            else if (_positiveMessages.Count == 4)
            {
                _positivePercents = new float[] { 20f, 45f, 70f, 95f };
            }
            else
            {
                _positivePercents = new float[] { 15f, 35f, 55f, 75f, 95f };
            }
        }

        public void UpdateMessage()
        {
            if (!_initialized)
            {
                SetupMessage(_gameplayData.ChallengeTextId);
            }

            SetDialogueState();
        }

        private void SetDialogueState()
        {
            if (IsMessageActive())
            {
                return;
            }

            if (_positiveMessagesIndex >= _positivePercents.Length)
            {
                return;
            }

            if (_positiveMessagesIndex >= _positiveMessages.Count)
            {
                return;
            }

            if (_gameplayData.GetCurrentCorrectVoxelsPercent() >= _positivePercents[_positiveMessagesIndex])
            {
                LoadMessageAndShow(_positiveMessages[_positiveMessagesIndex], true);
                _positiveMessagesIndex++;
            }
        }

        /// <summary>
        /// Negative lines do not wrap; after the last one, further wrong voxels show nothing until
        /// Reset.
        /// </summary>
        public void OnIncorrectVoxelPlaced()
        {
            if (!_initialized)
            {
                SetupMessage(_gameplayData.ChallengeTextId);
            }

            if (IsMessageActive())
            {
                return;
            }

            if (_negativeMessagesIndex >= _negativeMessages.Count)
            {
                return;
            }

            LoadMessageAndShow(_negativeMessages[_negativeMessagesIndex], false);
            _negativeMessagesIndex++;
        }

        /// <summary>
        /// The text id is localized with the player's profile name as an argument, and the same id
        /// picks the emotion animation.
        /// </summary>
        public void LoadMessageAndShow(string msg, bool isRight)
        {
            var result = Game.Localization.GameLocalizationManager.Instance.getText(msg, new string[]{ PlayerFacade.GetProfile().Name });
            CharacterMessages.ShowAndAnimateMessage(result, isRight);

            CharacterEmotions.AnimateEmotion(msg);
        }

        public void ShowInfo()
        {
            CharacterEmotions.ShowFaceGameobject();
        }

        public void HideInfo()
        {
            CharacterEmotions.HideFaceGameobject();
        }

        public void Hide()
        {
            CharacterMessages.HideMessage();
            CharacterEmotions.HideFaceGameobject();
        }

        /// <summary>
        /// Stopping earlier coroutines cancels a pending auto-hide, so only the latest call
        /// schedules one. The line shows for 5 seconds, and the message and face are hidden 5
        /// seconds later.
        /// </summary>
        public void ShowCharacterAndDialogue(string tid)
        {
            StopAllCoroutines();
            string msg = Game.Localization.GameLocalizationManager.Instance.getText(tid);
            CharacterMessages.ShowAndAnimateMessage(msg, true, 5f);
            CharacterEmotions.AnimateEmotion(tid);
            CharacterEmotions.ShowFaceGameobject();
            StartCoroutine(HideCharacterAutomatic());
        }

        IEnumerator HideCharacterAutomatic()
        {
            yield return new WaitForSeconds(5f);
            Hide();
        }

        public bool IsMessageActive()
        {
            return CharacterMessages.IsMessageActive;
        }
    }
}
