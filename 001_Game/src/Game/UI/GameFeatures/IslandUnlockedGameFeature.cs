/*
 * Island-unlocked panel. Initialize looks up the island at the highest reached index and puts that
 * island's localized name into the message's island-name placeholder. The base then loads a sprite
 * named by the island id and applies the gradient. Confirming hands the popup an action that
 * switches the game to the Home state with a loader.
 */
using Garvotor.Localization;
using Garvotor.Utils;
using Game.Facades;
using Game.Localization;
using Game.Logic;
using Game.PlayerData;
using System;
using System.Collections.Generic;
using TMPro;

namespace Game.UI.GameFeatures
{
    public class IslandUnlockedGameFeature : GameFeatureView
    {
        public TextMeshProUGUI MessageText;

        private Island _nextIsland;

        public override void Initialize()
        {
            _nextIsland = AbstractFacade<MapFacade>.Instance.GetIsland(AbstractFacade<MapFacade>.Instance.GetMaxIslandReachedIndex());
            SetLayerData();
            // Must run after _nextIsland is set, because the SetSprite override reads its Id.
            base.Initialize();
        }

        private void SetLayerData()
        {
            // The localization key is built as tid_<id>_name, so island id 7 reads tid_7_name.
            LocalizationHelper.RefreshDynamicLabels(MessageText.gameObject, new Dictionary<string, object>()
            {
                { "island-name", MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("tid_" + _nextIsland.Id + "_name") } 
            });
        }

        public override void SetOnConfirmCallback(Action<Action> onConfirmCallback)
        {
            ConfirmButton.onClick.AddListener(() => onConfirmCallback.Invoke(() => MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(GameState.Home)));
        }

        protected override void SetSprite()
        {
            var spritePath = string.Format("{0}{1}", "Textures/Popups/UnlockedGameFeaturePopup/IslandUnlocked/", _nextIsland.Id);
            SetImageSprite(spritePath);
        }

        protected override void SetBackgroundGradient()
        {
            BackgroundGradient.EffectGradient = BackgroundColorGradient;
        }
    }
}
