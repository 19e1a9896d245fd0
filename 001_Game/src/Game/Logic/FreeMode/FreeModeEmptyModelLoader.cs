/*
 * Gives free mode a blank blueprint to start from, wrapping it directly in an AsyncResult instead
 * of loading anything.
 */
using Game.GameData;
using Game.Utils;

namespace Game.Logic.FreeMode
{
    public class FreeModeEmptyModelLoader : IFreeModeModelLoader
    {
        public AsyncResult<BlueprintDefinition> Execute()
        {
            return new AsyncResult<BlueprintDefinition>(BlueprintDefinition.CreateEmpty());
        }
    }
}
