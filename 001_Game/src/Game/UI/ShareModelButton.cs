/*
 * Share button for a won model. Initialize copies the parameters and wires the click. Each allowed
 * click asks the portrait manager to generate and share the model thumbnail, but only the first
 * sends the server share command with its analytics event and hides the reward tag.
 */
using System;
using System.Collections.Generic;
using Game.Api.Effects;
using Game.GameData;
using Game.Metrics;
using Game.Social;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class ShareModelButton : MonoBehaviour
    {
        public Button Share;
        public TextMeshProUGUI RewardText;
        public RenderTexture Texture;
        public GameObject RewardTag;
        
        private BlueprintDefinition _blueprintDefinition;
        private string _modelRarity;
        private string _challengeType;
        /// <summary>
        /// Gate checked on every click; ShareModelParams defaults it to always true.
        /// </summary>
        private Func<bool> _canShare;
        
        private ModelPortraitManager _modelPortraitManager;
        /// <summary>
        /// Turned on after the first allowed click, so the share command, and the reward tied to
        /// it, is sent only once.
        /// </summary>
        private bool _sharedOnce;

        public void Initialize(ShareModelParams shareModelParams)
        {
            _blueprintDefinition = shareModelParams.Definition;
            _modelRarity = shareModelParams.ModelRarity;
            _challengeType = shareModelParams.ChallengeType;
            _canShare = shareModelParams.CanShare;
            _modelPortraitManager = shareModelParams.PortraitManager;
            // Each Initialize call adds another listener, so it should run once per button.
            Share.onClick.AddListener(ShareModel);
            SetWinSoftCurrencyAmount(shareModelParams.SoftCurrencyReward);
        }

        private void ShareModel()
        {
            if (_canShare.Invoke())
            {
                // Later clicks still share the thumbnail but send no command.
                if (!_sharedOnce)
                    SendCommand();
                DisableReward();
                _modelPortraitManager.GenerateAndSharePersonalModelThumb();
            }
        }
        
        private void SendCommand()
        {
            GameInstances.commandsManager.ShareModel(_blueprintDefinition.Id, delegate(List<IEffect> effects)
            {
                // The analytics event fires from the command's completion callback, not at click
                // time.
                GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_SHARED_MODEL,
                    MetricsDataGenerator.DataForSharedModel(_blueprintDefinition.Id, _challengeType, _modelRarity));
            });
        }

        private void SetWinSoftCurrencyAmount(int softCurrencyReward)
        {
            // A reward of 50 reads "+50".
            RewardText.text = "+" + softCurrencyReward;
        }

        private void DisableReward()
        {
            _sharedOnce = true;
            RewardTag.SetActive(false);
        }

        private void OnDestroy()
        {
            // The portrait manager passed in at Initialize is removed together with this button.
            if (_modelPortraitManager != null)
            {
                _modelPortraitManager.Remove();
            }
        }
    }
}
