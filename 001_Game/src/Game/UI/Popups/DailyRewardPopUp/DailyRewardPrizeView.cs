/*
 * Fills one prize slot. A template label gets the prize amount and the slot's text colour, and the
 * image gets a sprite picked by prize type. Model prizes load their thumbnail through
 * BlueprintPreviewDownloader, which shows the loading feedback meanwhile.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.DailyReward.Domain.prize;
using Garvotor.Localization;
using Game.PowerUp.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.DailyRewardPopUp
{
    public class DailyRewardPrizeView : MonoBehaviour
    {
        public Image Image;
        public Sprite HardCurrency;
        public Sprite SoftCurrency;
        public PowerUpIcons PowerUpIcons;
        public GameObject LoadingFeedback;

        public void Configure(IDailyRewardPrize prize, Color textColor)
        {
            var data = new Dictionary<string, object> {{"value", getValue(prize)}};
            LocalizationHelper.RefreshTemplateLabels(gameObject, data);
            SetSprite(prize);
            GetComponentInChildren<TextMeshProUGUI>().color = textColor;
        }

        private void SetSprite(IDailyRewardPrize prize)
        {
            // Model and hard currency are checked first, and power-ups use their type's icon.
            // Every other prize type falls back to the soft-currency sprite.
            if (prize is ModelPrize) LoadModelImage(prize as ModelPrize);
            else if (prize is HardCurrencyPrize)
            {
                Image.sprite = HardCurrency;
                Image.SetNativeSize();
            }
            else if (prize is AddPowerUpPrize)
            {
                Image.sprite = PowerUpIcons.GetIconsByType(((AddPowerUpPrize) prize).PowerUpType).Icon;
                Image.SetNativeSize();
            }
            else
            {
                Image.sprite = SoftCurrency;
                Image.SetNativeSize();
            }
        }

        private void LoadModelImage(ModelPrize prize)
        {
            // The downloader is not stored; its coroutine finishes the image update by itself.
            var downloader = new BlueprintPreviewDownloader(Image, LoadingFeedback);
            downloader.Download(prize.BlueprintId, prize.Url);
        }

        private string getValue(IDailyRewardPrize prize)
        {
            // Currencies read as a plus sign and the count, so 50 gives "+50". Power-ups read as
            // "x" and the count, so 3 gives "x3". Other prizes, including models, get an empty
            // value.
            if (prize is SoftCurrencyPrize) return $"+{((SoftCurrencyPrize) prize).Quantity}";

            if (prize is HardCurrencyPrize) return $"+{((HardCurrencyPrize) prize).Quantity}";

            if (prize is AddPowerUpPrize) return $"x{((AddPowerUpPrize) prize).Quantity}";
            return string.Empty;
        }
    }
}
