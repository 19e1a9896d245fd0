/*
 * Builds the on-screen power-up buttons and wires them to a PowerUpsPresenter. Configure must run
 * first, because it creates the presenter from GameInstances services. OnInit and every button
 * click then call into that presenter. The dictionary keeps one button per PowerUpType, so Refresh
 * and the cooldown calls can reach the buttons by type.
 */
using System.Collections.Generic;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.PowerUp.Action;
using Game.PowerUp.Domain;
using Game.Utils;
using Game.Utils.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game.PowerUp.Presentation
{
    public class PowerUpsView : MonoBehaviour, IPowerUpsView
    {
        public GameObject PowerUpsContainer;
        public PowerUpButton PowerUpButtonPrefab;
        
        private PowerUpsPresenter _presenter;

        /// <summary>
        /// Filled only by InstantiatePowerUpButton; Refresh throws KeyNotFoundException for a type
        /// that Show never received.
        /// </summary>
        private Dictionary<PowerUpType, PowerUpButton> powerUpsButtons = new Dictionary<PowerUpType, PowerUpButton>();

        public void Show(List<Domain.PowerUp> powerUps)
        {
            // Calling Show again instantiates a second set of buttons, and the dictionary then
            // keeps only the newest button per type.
            powerUps.ForEach(InstantiatePowerUpButton);
        }
        
        public void ShowBuy(PowerUpType powerUp)
        {
        }

        public void Refresh(Domain.PowerUp powerUp)
        {
            powerUpsButtons[powerUp.Type].Configure(powerUp);
        }
        
        public void StartCooldown(PowerUpType powerUpType, float time)
        {
            // Every button enters cooldown for the same time; the flag is true only for the button
            // of the power-up that was used.
            powerUpsButtons.ForEach(kv => kv.Value.StartCooldown(time, kv.Key == powerUpType));
        }

        public void StopCooldown()
        {
            powerUpsButtons.ForEach(kv => kv.Value.StopCooldown());
        }

        public void Configure(Dictionary<PowerUpType, System.Action> gamePlayActions)
        {
            var commandsManager = GameInstances.commandsManager;
            var powerUps = GameInstances.PowerUpService.GetPowerUps();
            _presenter = new PowerUpsPresenter(powerUps, this, new UsePowerUp(powerUps, commandsManager), gamePlayActions);
        }

        public void OnInit()
        {
            // Fails with a null reference if Configure has not run yet.
            _presenter.OnInitialized();
        }

        private void InstantiatePowerUpButton(Domain.PowerUp powerUp)
        {
            var powerUpButtonInstance = Instantiate(PowerUpButtonPrefab, PowerUpsContainer.transform);
            powerUpButtonInstance.Configure(powerUp);
            // The lambda reads _presenter when the button is clicked, not when it is created, so
            // clicks before Configure find no presenter.
            powerUpButtonInstance.AddListener(() => _presenter.OnPowerUpUsed(powerUp.Type));
            // The indexer replaces an earlier button of the same type without destroying it.
            powerUpsButtons[powerUp.Type] = powerUpButtonInstance;
        }
    }
}
