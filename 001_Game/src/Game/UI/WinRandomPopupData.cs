/*
 * Fills the win popup's info panel for a challenge's model. It looks up the inventory item for the
 * blueprint, then sets the localized rarity text and icon, any soft and hard currency rewards, the
 * display name, and the collection name and description. GetBlueprintId then exposes the looked-up
 * item to the rating view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Game.Api.Effects;
using Game.Data.Player.Collections;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.GameData;
using Game.Localization;
using Game.PlayerData;
using Functional.Maybe;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Player = Game.PlayerData.Player;

namespace Game.UI
{
    public class WinRandomPopupData : MonoBehaviour
    {
        public TextMeshProUGUI ModelNameText;
        public Image RarityIcon;
        public TextMeshProUGUI ModelRarityText;
        public GameObject LeftSeparator;
        public GameObject SoftRewardSection;
        public TextMeshProUGUI WinSoftRewardText;
        public GameObject RightSeparator;
        public GameObject HardRewardSection;
        public TextMeshProUGUI WinHardRewardText;

        public GameObject CollectionInformationContainer;
        public TextMeshProUGUI CollectionName;
        public TextMeshProUGUI CollectionDescription;

        /// <summary>
        /// Indexed by the ModelRarity value. It must hold at least one sprite, since index 0 is the
        /// fallback.
        /// </summary>
        public List<Sprite> RarityIcons;

        /// <summary>
        /// Set by Initialize and read by every later method, so Initialize must come first.
        /// </summary>
        private InventoryItem _item;

        private InventoryFacade InventoryFacade => AbstractFacade<InventoryFacade>.Instance;

        public void Initialize(ChallengeDefinition challengeDefinition)
        {
            // The lookup must come first, because all following steps read _item.
            _item = InventoryFacade.GetItemByBlueprintId(challengeDefinition.BlueprintId);
            SetModelRarity();
            SetWinRewards(challengeDefinition.Effects);
            SetModelName();
            SetDescription();
        }

        private void SetWinRewards(List<IEffect> effects)
        {
            // With no effects, both reward sections stay as the prefab left them.
            if (effects == null) return;

            // Only the first AddSoftCurrency effect counts: effects of 50 and 20 show 50. With
            // none, ShowSoftReward is not called.
            effects.OfType<AddSoftCurrency>().Select(currency => currency.Quantity).FirstMaybe().Do(ShowSoftReward);
            effects.OfType<AddHardCurrency>().Select(currency => currency.Quantity).FirstMaybe().Do(ShowHardReward);
        }

        private void ShowSoftReward(int amount)
        {
            // Each reward turns on its own section and separator, so a soft-only win shows just
            // the left pair.
            LeftSeparator.SetActive(true);
            SoftRewardSection.SetActive(true);
            WinSoftRewardText.text = amount.ToString();
        }

        private void ShowHardReward(int amount)
        {
            RightSeparator.SetActive(true);
            HardRewardSection.SetActive(true);
            WinHardRewardText.text = amount.ToString();
        }

        private void SetModelRarity()
        {
            var modelRarityMessage = string.Empty;
            // Any other rarity value leaves the text empty.
            switch (_item.Rarity)
            {
                case ModelRarity.COMMON:
                    modelRarityMessage = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(
                        "TID_common");
                    break;
                case ModelRarity.RARE:
                    modelRarityMessage = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(
                        "TID_rare");
                    break;
                case ModelRarity.EXCEPTIONAL:
                    modelRarityMessage = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(
                        "TID_exceptional");
                    break;
            }

            ModelRarityText.text = modelRarityMessage;
            // The icon is taken from the list position matching the rarity's numeric value. A
            // value past the end falls back to the first icon; for example, value 3 with three
            // icons uses icon 0.
            RarityIcon.sprite = (int) _item.Rarity < RarityIcons.Count
                ? RarityIcons[(int) _item.Rarity]
                : RarityIcons[0];
        }

        private void SetModelName()
        {
            ModelNameText.text = _item.DisplayName;
        }

        private void SetDescription()
        {
            // Looks up the collection that owns the item's blueprint. If there is none, the
            // collection block is hidden.
            UserCollection collection = Player.Instance.Collections.GetOwnerCollectionOf(_item.BlueprintId);
            if (collection == null)
            {
                ShowDefaultDescription();
                return;
            }

            // The collection name is shown upper-cased.
            ShowCollectionDescription(collection.DisplayName.ToUpper(), collection.Description);
        }

        private void ShowCollectionDescription(string displayName, string description)
        {
            CollectionInformationContainer.SetActive(true);
            CollectionName.text = displayName;
            CollectionDescription.text = description;
        }

        private void ShowDefaultDescription()
        {
            CollectionInformationContainer.SetActive(false);
        }

        public string GetBlueprintId()
        {
            // Throws NullReferenceException before Initialize, since _item is still null.
            return _item.BlueprintId;
        }
    }
}
