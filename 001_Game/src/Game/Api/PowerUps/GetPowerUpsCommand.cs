/*
 * Loads the player's power-ups and builds one PowerUp per entry of the powerUps array from its id,
 * quantity, locked flag, cost and cooldown.
 */
using System.Collections.Generic;
using System.Linq;
using Game.PowerUp.Domain;
using Game.Trades;
using Game.Utils.Collections;
using Game.Utils.Http;
using SimpleJSON;
using PowerUp = Game.PowerUp.Domain.PowerUp;

namespace Game.Api.PowerUps
{
    public class GetPowerUpsCommand : Command<List<Game.PowerUp.Domain.PowerUp>>
    {
        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/powerups");
            return HttpRequestFactory.Get(resource);
        }

        protected override List<Game.PowerUp.Domain.PowerUp> MapResponse(JSONNode response)
        {
            JSONArray powerUps = response["powerUps"].AsArray;
            var cList =
                powerUps.Childs.Select(MakePowerUp).ToList();
            return cList;
        }

        private Game.PowerUp.Domain.PowerUp MakePowerUp(JSONNode powerUp) {
            // The cost is read from the nested cost node through CostHelper.
            Cost cost = CostHelper.GetCost(powerUp["cost"]);

            // The id goes through EnumUtils.Parse without the ArgumentException catch that
            // UnlockPowerUpParser wraps around the same call.
            return new Game.PowerUp.Domain.PowerUp(
                EnumUtils.Parse<PowerUpType>(powerUp["id"]),
                powerUp["quantity"].AsInt,
                powerUp["locked"].AsBool,
                cost,
                powerUp["cooldown"].AsInt);
        }
    }
}
