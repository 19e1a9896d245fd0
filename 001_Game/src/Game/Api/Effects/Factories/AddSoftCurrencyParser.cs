/*
 * Builds an AddSoftCurrency from the quantity property. It returns null when properties or
 * quantity is missing, so callers must expect a null effect.
 */
using SimpleJSON;

namespace Game.Api.Effects.Factories
{
    public class AddSoftCurrencyParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            if (properties != null)
            {
                JSONNode quantity = properties["quantity"];
                if (quantity != null)
                {
                    return new AddSoftCurrency(quantity.AsInt);

                }
            }
            return null;
        }
    }
}
