/*
 * Buys a quantity of one power-up. The total cost is computed once in the constructor. Validate
 * checks the lock and whether the player can afford it, PreProcess raises the local quantity and
 * pays, and the request sends the quantity to the buy path for that power-up type.
 */
using Game.PowerUp.Domain;
using Game.Trades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.PowerUps
{
    public class BuyPowerUpCommand : CommandVoid
    {
        private readonly Game.PowerUp.Domain.PowerUp _powerUp;
        private readonly int _quantity;
        private readonly Cost _cost;

        public BuyPowerUpCommand(Game.PowerUp.Domain.PowerUp powerUp, int quantity)
        {
            _powerUp = powerUp;
            _quantity = quantity;
            // For quantity 3 the stored cost is the unit cost multiplied by 3 through CostHelper,
            // and this one total is used both for the affordability check and for payment.
            _cost = CostHelper.MultiplyCost(_powerUp.Cost, _quantity); 
        }

        protected override Validation Validate()
        {
            // The lock is checked first, so a locked power-up reports Locked even when it is also
            // unaffordable.
            if (_powerUp.Locked)
            {
                return new Validation(RejectCause.Locked);
            }
            if (!_cost.CanAfford())
            {
                return new Validation(RejectCause.CantAfford);
            }
            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            Utils.GameInstances.PowerUpService.IncrementPowerUpQuantity(_powerUp.Type, _quantity);
            _cost.Apply();
        }

        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/powerups/buy/{0}", _powerUp.Type);
            return HttpRequestFactory.Put(resource, CreateRequestBody());
        }

        private JSONClass CreateRequestBody()
        {
            var requestBody = new JSONClass {{"quantity", _quantity}};
            return requestBody;
        }
    }
}
