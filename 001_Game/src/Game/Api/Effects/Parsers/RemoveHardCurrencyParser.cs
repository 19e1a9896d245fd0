/*
 * Reads quantity into a RemoveHardCurrency effect; when properties is null or quantity is absent,
 * it returns null.
 */
using SimpleJSON;

namespace Game.Api.Effects.Parsers
{
    public class RemoveHardCurrencyParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            if (properties != null)
            {
                JSONNode quantity = properties["quantity"];
                if (quantity != null)
                {
                    return new RemoveHardCurrency(quantity.AsInt);

                }
            }
            return null;
        }
    }
}
