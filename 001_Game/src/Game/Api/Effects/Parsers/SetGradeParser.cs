/*
 * Reads stageId and value from the nested grade object into a SetGrade effect, with value
 * converted by AsInt. A null properties object or a missing grade gives null.
 */
using SimpleJSON;

namespace Game.Api.Effects.Parsers
{
    public class SetGradeParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            if (properties != null)
            {
                JSONNode grade = properties["grade"];
                JSONNode value = grade["value"];
                JSONNode stageId = grade["stageId"];
                if (grade != null)
                {
                    return new SetGrade((string)stageId, value.AsInt);
                }
            }
            return null;
        }
    }
}
