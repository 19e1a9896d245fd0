/*
 * Builds a Cost from JSON whose "sc" and "hc" keys hold soft and hard currency amounts, and reads
 * those amounts back from any Cost.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace Game.Trades
{
    public static class CostHelper
    {
        public static Cost GetCost(JSONNode data)
        {
            if (data == null)
            {
                return null;
            }

            List<Cost> costs = GetCosts(data).ToList();

            // For {"sc":100,"hc":5} this returns a MultipleCost of ScCost(100) and HcCost(5). With
            // one key it returns that cost alone, and with neither key it returns null.
            return costs.Count > 1 ? new MultipleCost(costs) : costs.FirstOrDefault();
        }

        private static IEnumerable<Cost> GetCosts(JSONNode data)
        {
            if (data["sc"] != null)
            {
                yield return new ScCost(data["sc"].AsInt);
            }

            if (data["hc"] != null)
            {
                yield return new HcCost(data["hc"].AsInt);
            }

            // New costs go here
        }

        /// <summary>
        /// Uses Get, so an ScCost inside a MultipleCost is found. A null cost or a cost with no
        /// soft part gives 0.
        /// </summary>
        public static int GetScAmount(this Cost cost)
        {
            if (cost != null)
            {
                ScCost scCost = cost.Get<ScCost>();
                if (scCost != null)
                {
                    return scCost.Amount;
                }
            }
            return 0;
        }

        public static int GetHcAmount(this Cost cost)
        {
            if (cost != null)
            {
                HcCost hcCost = cost.Get<HcCost>();
                if (hcCost != null)
                {
                    return hcCost.Amount;
                }
            }
            return 0;
        }        

        public static Cost MultiplyCost(Cost cost, int quantity)
        {
            // Only single-currency costs are scaled, so ScCost(50) times 3 becomes ScCost(150). A
            // MultipleCost or any other type is returned unscaled as the same instance.
            if (cost is HcCost)
            {
                return new HcCost(((HcCost)cost).Amount * quantity);
            }
            else if (cost is ScCost)
            {
                return new ScCost(((ScCost)cost).Amount * quantity);
            }
            return cost;
        }
    }
}
