/*
 * Plays feedback for currency rewards. ShowOnPopupAppearEffects reads the soft and hard amounts
 * from the effect list and sets the HUD to show the wallet balance minus those amounts. It then
 * activates the HUD container, calls AddRewards, and starts the configured "CollectAllFx" task
 * with an animation chosen from which currencies were granted. ShowRewardedActionsCubes skips the
 * balance override, always uses the cubes animation, and destroys the HUD component once
 * AddRewards invokes its callback.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Functional.Maybe;
using Game.Api.Effects;
using Game.Facades;
using Game.UI;
using UnityEngine;
using Object = UnityEngine.Object;

public class CurrenciesFeedback
    {
        private readonly GameObject _root;
        private readonly MainHUD _mainHud;
        private readonly Transform _mainHudContainer;

        public CurrenciesFeedback(GameObject root, MainHUD mainHud, Transform mainHudContainer)
        {
            _root = root;
            _mainHud = mainHud;
            _mainHudContainer = mainHudContainer;
        }

        private const string _collectCubesAnimation = "CollectAllCubes";
        private const string _collectGemsAnimation = "CollectAllGems";
        private const string _collectCubesAndGemsAnimation = "CollectAllBoth";

        public void ShowOnPopupAppearEffects(List<IEffect> effectsList)
        {
            if (effectsList == null)
            {
                return;
            }

            var softCurrencyAmount = GetSoftCurrencyAmount(effectsList);
            var hardCurrencyAmount = GetHardCurrencyAmount(effectsList);

            // When neither currency was granted, the method returns early and neither the HUD nor
            // any effect is touched.
            if (softCurrencyAmount + hardCurrencyAmount <= 0)
            {
                return;
            }

            // The HUD shows the wallet minus the granted amounts; for example, a soft balance of
            // 500 with a reward of 100 displays 400 before AddRewards runs.
            _mainHud.OverrideCurrentCurrency(WalletFacade.Instance.GetSoftCurrency() - softCurrencyAmount,
                WalletFacade.Instance.GetHardCurrency() -  hardCurrencyAmount);
            ShowHudCurrencyReward(false, _mainHudContainer);
            ShowObtainedCubes(SelectAnimation(softCurrencyAmount, hardCurrencyAmount));
        }

        public void ShowRewardedActionsCubes()
        {
            ShowHudCurrencyReward(true, _mainHudContainer);
            ShowObtainedCubes(_collectCubesAnimation);
        }

        /// <summary>
        /// Both amounts above zero pick the combined animation, hard only picks gems, and anything
        /// else (soft only) picks cubes. For example, soft 0 and hard 20 pick "CollectAllGems".
        /// </summary>
        private static string SelectAnimation(int softCurrencyAmount, int hardCurrencyAmount)
        {
            if (softCurrencyAmount > 0 && hardCurrencyAmount > 0)
            {
                return _collectCubesAndGemsAnimation;
            }

            return hardCurrencyAmount > 0 ? _collectGemsAnimation : _collectCubesAnimation;
        }

        private void ShowObtainedCubes(string animation)
        {
            // The task receives the animation name together with the root object it plays on.
            var configuration = new TaskParams<string, GameObject>(animation, _root);
            TaskConfiguredManager.Instance.Execute("CollectAllFx", configuration);
        }

        /// <summary>
        /// When destroyHud is true, only the MainHUD component is destroyed, and only when
        /// AddRewards calls back. The container object stays active.
        /// </summary>
        private void ShowHudCurrencyReward(bool destroyHud, Component hudContainer)
        {
            hudContainer.gameObject.SetActive(true);
            _mainHud.AddRewards( () =>
            {
                if (destroyHud)
                {
                    Object.Destroy(_mainHud);
                }
            });
        }

        /// <summary>
        /// Only the first AddHardCurrency effect counts, so effects of 50 and 30 give 50. No match
        /// gives 0.
        /// </summary>
        private static int GetHardCurrencyAmount(IEnumerable<IEffect> effects)
        {
            if (effects == null)
            {
                return 0;
            }

            return effects
                .OfType<AddHardCurrency>()
                .Select(addCurrency => addCurrency.Quantity)
                .FirstMaybe().OrElse(0);
        }

        /// <summary>
        /// Same rule for soft currency: the first AddSoftCurrency Quantity is used, or 0 when there
        /// is none.
        /// </summary>
        public static int GetSoftCurrencyAmount(IEnumerable<IEffect> effects)
        {
            if (effects == null)
            {
                return 0;
            }

            return effects
                .OfType<AddSoftCurrency>()
                .Select(addCurrency => addCurrency.Quantity)
                .FirstMaybe().OrElse(0);
        }
    }
