/*
 * Holds the base class for effects meant to change player state once, plus four concrete effects:
 * hard and soft currency go to WalletFacade, models to InventoryFacade, and power-ups to
 * PowerUpService. Apply calls ApplyOnce the first time; later calls on the same object only log a
 * warning.
 */
using Game.Facades;
using Game.PowerUp.Domain;
using static Game.Utils.GameInstances;
using UnityEngine;

namespace Game.Api.Effects
{
    public class AddHardCurrency : Effect
    {
        public AddHardCurrency(int quantity)
        {
            Quantity = quantity;
        }

        public int Quantity { get; private set; }

        protected override void ApplyOnce()
        {
            // Quantity goes to UpdateHardCurrency as it is; its sign is not checked here.
            WalletFacade.Instance.UpdateHardCurrency(Quantity);
        }
    }

        
    public class AddModel : Effect
    {
        public AddModel(PlayerData.HypercubeInventoryItem model)
        {
            Model = model;
        }

        public PlayerData.HypercubeInventoryItem Model { get; private set; }
        /// <summary>
        /// The facade is looked up on each access instead of being stored when the effect is built.
        /// </summary>
        InventoryFacade InventoryFacade { get { return InventoryFacade.Instance; } }

        protected override void ApplyOnce()
        {
            InventoryFacade.AddItem(Model, true);
        }
    }

        
    public class AddPowerUp : Effect
    {
        public AddPowerUp(PowerUpType type, int quantity)
        {
            Type = type;
            Quantity = quantity;
        }

        public PowerUpType Type { get; private set; }
        public int Quantity { get; private set; }

        protected override void ApplyOnce()
        {
            Utils.GameInstances.PowerUpService.IncrementPowerUpQuantity(Type, Quantity);
        }
    }

        
    public class AddSoftCurrency : Effect
    {
        public AddSoftCurrency(int quantity)
        {
            Quantity = quantity;
        }

        public int Quantity { get; private set; }

        protected override void ApplyOnce()
        {
            WalletFacade.Instance.UpdateSoftCurrency(Quantity);
        }
    }

        
    public abstract class Effect : IEffect
    {
        /// <summary>
        /// The flag belongs to one instance, so two effect objects built from the same data both
        /// apply.
        /// </summary>
        protected bool _applied;
        protected PlayerFacade playerFacade;

        public Effect()
        {
            playerFacade = PlayerFacade.Instance;

        }

        public void Apply()
        {
            if (!_applied)
            {
                // _applied is set only after ApplyOnce returns, so if ApplyOnce throws, the effect
                // stays unapplied and a later Apply tries again.
                ApplyOnce();
                _applied = true;
            }
            else
            {
                // A repeated Apply logs the effect's type name and changes nothing.
                Debug.LogWarningFormat("Effect {0} already applied", GetType().Name);
            }
        }

        protected abstract void ApplyOnce();
    }
}
