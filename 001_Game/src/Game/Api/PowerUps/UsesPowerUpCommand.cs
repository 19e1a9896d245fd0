/*
 * Reports one use of a power-up to the server after checking stock and lock state; it does not
 * change the local quantity itself.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.PowerUps
{
    public class UsesPowerUpCommand : CommandVoid
    {
        private readonly Game.PowerUp.Domain.PowerUp _powerUp;

        public UsesPowerUpCommand(Game.PowerUp.Domain.PowerUp powerUp)
        {
            _powerUp = powerUp;
        }

        protected override Validation Validate()
        {
            // Only a negative quantity gives OutOfStock, so a quantity of zero passes; stock is
            // checked before the lock.
            if (_powerUp.Quantity < 0)
            {
                return new Validation(RejectCause.OutOfStock);
            }
            if (_powerUp.Locked)
            {
                return new Validation(RejectCause.Locked);
            }
            return Validation.Ok;
        }
        
        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/powerups/use/{0}", _powerUp.Type);
            return HttpRequestFactory.Put(resource, new JSONClass());
        }
    }
}
