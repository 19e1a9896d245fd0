/*
 * Ignores its input and always returns null, which yields no effect.
 */
using SimpleJSON;

namespace Game.Api.Effects.Parsers
{
    public class NullEffectParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            return null;
        }
    }
}
