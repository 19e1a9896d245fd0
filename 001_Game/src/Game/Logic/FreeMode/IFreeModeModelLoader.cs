/*
 * Declares a loader whose Execute yields a blueprint definition asynchronously.
 */
using Game.GameData;
using Game.Utils;

namespace Game.Logic.FreeMode
{
    public interface IFreeModeModelLoader
    {
        AsyncResult<BlueprintDefinition> Execute();
    }
}
