/*
 * Turns the quantity property into a RemoveSoftCurrency effect, or into null when properties is
 * null or has no quantity key.
 */
using SimpleJSON;

namespace Game.Api.Effects.Factories
{
    public class RemoveSoftCurrencyParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            if (properties != null)
            {
                JSONNode quantity = properties["quantity"];
                if (quantity != null)
                {
                    return new RemoveSoftCurrency(quantity.AsInt);

                }
            }
            return null;
        }
    }
}
