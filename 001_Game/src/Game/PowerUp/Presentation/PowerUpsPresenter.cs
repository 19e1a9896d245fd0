/*
 * Connects the power-up list, its view and the gameplay effects. At start it shows only the
 * power-ups that have an entry in the gameplay-action map. A use goes through UsePowerUp; when the
 * command succeeds, the presenter runs the matching gameplay action, starts a shared cooldown,
 * refreshes the view and sends an analytics event. A zero quantity shows up as NotEnoughPowerUps
 * and opens the buy prompt instead.
 */
using System;
using Game.PowerUp.Action;
using Game.PowerUp.Domain;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Game.Utils;
using Game.Logic;
using Game.Api;
using Game.Logic.Gameplay.Constructor;
using Game.Metrics;
using UniRx;
using UnityEngine;

namespace Game.PowerUp.Presentation
{
	public class PowerUpsPresenter
	{
		private readonly List<Domain.PowerUp> _powerUps;
		private readonly IPowerUpsView _view;
		private readonly UsePowerUp _usePowerUp;
		private readonly Dictionary<PowerUpType, System.Action> _gameplayActions;
		/// <summary>
		/// One flag covers all types: while any cooldown runs, no power-up can be used.
		/// </summary>
		private bool _powerUpsInCooldown;

		public PowerUpsPresenter(List<Domain.PowerUp> powerUps, IPowerUpsView view,
			UsePowerUp usePowerUp, Dictionary<PowerUpType, System.Action> gameplayActions)
		{
			_powerUps = powerUps;
			_view = view;
			_usePowerUp = usePowerUp;
			_gameplayActions = gameplayActions;
      _powerUpsInCooldown = false;
		}

		public void OnInitialized()
		{
      var handledPowerUps = GetHandledPowerUps();
      _view.Show(handledPowerUps);
		}

		public void OnPowerUpUsed(PowerUpType powerUpType)
		{
			UsePowerUp(powerUpType);
		}

    private List<Domain.PowerUp> GetHandledPowerUps()
    {
      return _powerUps.Where(IsHandledByGameplay)
                      .ToList();
    }

    private bool IsHandledByGameplay(Domain.PowerUp p)
    {
      return _gameplayActions.ContainsKey(p.Type);
    }

    private void UsePowerUp(PowerUpType powerUpType)
    {
      try
      {
        // The catch below handles NotEnoughPowerUps thrown by the local Decrement inside Do.
        if (_powerUpsInCooldown) return;
        _usePowerUp.Do(powerUpType, () =>
        {
          // Indexes the map directly; OnInitialized shows only types that have an entry in it.
          _gameplayActions[powerUpType]();
          var powerUp = _powerUps.Find(pu => pu.Type.Equals(powerUpType));
          StartCooldown(powerUpType, powerUp.Cooldown);
          _view.Refresh(powerUp);
          SendEvent(powerUpType);
        });
      }
      catch (NotEnoughPowerUps e)
      {
        _view.ShowBuy(e.PowerUpType);
      }
    }

    private void StartCooldown(PowerUpType powerUpType, float time)
    {
      _powerUpsInCooldown = true;
      _view.StartCooldown(powerUpType, time);
      // The UniRx timer fires once after the given seconds (3.5 gives 3500 ms), then clears the
      // flag and the view's cooldown.
      Observable.Timer(TimeSpan.FromSeconds(time))
                .Subscribe(_ => StopCooldown());
    }

    private void StopCooldown()
    {
      _powerUpsInCooldown = false;
      _view.StopCooldown();
    }

    private static void SendEvent(PowerUpType powerUpType)
		{
			// Reads the blueprint id and the model type from the current gameplay constructor for
			// the event data.
			GameVoxelConstructor constructor = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Constructor;

      string bluePrintId = constructor.BluePrintDefinition.Id;
      string modelType = constructor.GetCurrentModelType().ToString();

      GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_GP_USE_POWERUP,
				MetricsDataGenerator.DataForPowerUp(powerUpType, bluePrintId, modelType));
		}
	}
}
