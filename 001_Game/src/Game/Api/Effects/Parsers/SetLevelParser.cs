/*
 * Builds a SetLevel effect from level.value and from current and max under level.experience, all
 * read with AsInt. It returns null when properties is null or when level, current or max is
 * missing; a missing value becomes 0.
 */
using SimpleJSON;

namespace Game.Api.Effects.Parsers
{ 
    
    public class SetLevelParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            if (properties != null)
            {
                JSONNode level = properties["level"];
                JSONNode value = level["value"];
                JSONNode experience = level["experience"];
                JSONNode current = experience["current"];
                JSONNode max = experience["max"];
                if (level != null && current != null && max != null)
                {
                    return new SetLevel(value.AsInt, current.AsInt, max.AsInt);
                }
            }
            return null;
        }
    }
}
