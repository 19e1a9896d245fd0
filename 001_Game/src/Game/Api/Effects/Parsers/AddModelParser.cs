/*
 * Wraps the model node in an AddModel, first adding quantity "1" to that same JSON node.
 */
using Game.PlayerData;
using SimpleJSON;

namespace Game.Api.Effects.Parsers
{
    public class AddModelParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            var model = properties["model"];
            model.Add("quantity", "1");
            return new AddModel(new HypercubeInventoryItem(model));
        }
    }
}
