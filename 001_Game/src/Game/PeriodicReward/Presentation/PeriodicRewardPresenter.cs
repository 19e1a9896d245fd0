/*
 * Decides what the periodic-reward view shows by comparing the clock with the stored next-claim
 * time. A busy flag blocks new claims until a claim callback clears it. On success the new claim
 * time is saved, each granted effect is shown, and the countdown starts again from the new time.
 */
using Game.Api.Effects;
using Game.Utils.Infrastructure;
using UnityEngine;

namespace Game.PeriodicReward.Presentation
{
    public class PeriodicRewardPresenter
    {
        private readonly IPeriodicRewardView _view;
        private readonly IGetNextClaimDate _getNextClaimDate;
        private readonly IClock _clock;
        private readonly IClaimPeriodicReward _claimPeriodicReward;
        private bool _IsBlocked;

        public PeriodicRewardPresenter(IPeriodicRewardView view, IGetNextClaimDate getNextClaimDate, IClock clock,
            IClaimPeriodicReward claimPeriodicReward)
        {
            _view = view;
            _getNextClaimDate = getNextClaimDate;
            _clock = clock;
            _claimPeriodicReward = claimPeriodicReward;
        }

        public void OnViewInitialized()
        {
            if (CanClaim()) _view.ShowAsReadyToClaim();
            else ShowCountdown();
        }

        private void ShowCountdown()
        {
            // Remaining time in milliseconds; for example, a next claim at 12:00:30 with the clock
            // at 12:00:00 gives 30000.
            _view.ShowCountdown((_getNextClaimDate.Do() - _clock.Now()).TotalMilliseconds);
        }

        private bool CanClaim()
        {
            // A reward can be claimed at exactly the stored time because the comparison is
            // inclusive.
            return _clock.Now() >= _getNextClaimDate.Do();
        }

        public void ClaimReward()
        {
            if (!_IsBlocked && CanClaim())
            {
                // Set before the request, so taps during the round trip are ignored.
                _IsBlocked = true;
                _claimPeriodicReward.Do(ShowReward, () =>
                {
                    Debug.LogError("Can't claim");
                    _IsBlocked = false;
                });
            }
        }

        private void ShowReward(Domain.PeriodicReward reward)
        {
            _getNextClaimDate.Update(reward.NextClaim);
            // Effects are shown in list order, and the countdown is shown only after all of them.
            reward.Effects.ForEach(effect => ApplyEffect(effect));
            ShowCountdown();
            _IsBlocked = false;
        }

        private void ApplyEffect(IEffect effect)
        {
            // Types other than these three are only logged.
            if (effect is AddPowerUp) _view.ShowPowerUpReward(effect as AddPowerUp);
            else if (effect is AddSoftCurrency) _view.ShowCubesCurrenciesReward();
            else if (effect is AddHardCurrency) _view.ShowGemsCurrenciesReward();
            else Debug.LogError("Apply effect");
        }

        /// <summary>
        /// Shows the ready state without checking the clock again.
        /// </summary>
        public void OnTimerEnded()
        {
            _view.ShowAsReadyToClaim();
        }
    }
}
