/*
 * Loads a stored blueprint for free mode through the blueprints manager, using the id and version
 * fixed at construction. Execute issues a new request on every call.
 */
using Garvotor.Utils;
using Game.Blueprints;
using Game.GameData;
using Game.Utils;

namespace Game.Logic.FreeMode
{
    public class FreeModeExistingModelLoader : IFreeModeModelLoader
    {
        private readonly int _blueprintVersion;
        private readonly string _blueprintId;

        public FreeModeExistingModelLoader(string blueprintId, int blueprintVersion)
        {
            _blueprintId = blueprintId;
            _blueprintVersion = blueprintVersion;
        }

        public AsyncResult<BlueprintDefinition> Execute()
        {
            return BlueprintsManager.Instance.GetBlueprintDefinition(_blueprintId, _blueprintVersion);
        }
    }
}
