/*
 * Makes an AddHardCurrency from quantity read with AsInt; a null properties object or a missing
 * quantity gives null instead of an effect.
 */
using SimpleJSON;

namespace Game.Api.Effects.Parsers
{
    public class AddHardCurrencyParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            if (properties != null)
            {
                JSONNode quantity = properties["quantity"];
                if (quantity != null)
                {
                    return new AddHardCurrency(quantity.AsInt);

                }
            }
            return null;
        }
    }
}
