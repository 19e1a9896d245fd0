/*
 * Turns one effect's JSON properties into an IEffect.
 */
using SimpleJSON;

namespace Game.Api.Effects
{
    public interface IEffectParser
    {
        IEffect Parse(JSONClass properties);
    }
}
