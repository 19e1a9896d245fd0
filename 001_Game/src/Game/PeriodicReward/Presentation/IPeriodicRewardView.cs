/*
 * Display operations the presenter drives: the ready state, a countdown in milliseconds, and the
 * kind of reward granted.
 */
using Game.Api.Effects;

namespace Game.PeriodicReward.Presentation
{
	public interface IPeriodicRewardView
	{
		void ShowAsReadyToClaim();
		void ShowCountdown(double msRemaining);
		void ShowPowerUpReward(AddPowerUp addPowerUp);
		void ShowCubesCurrenciesReward();
		void ShowGemsCurrenciesReward();
	}
}
