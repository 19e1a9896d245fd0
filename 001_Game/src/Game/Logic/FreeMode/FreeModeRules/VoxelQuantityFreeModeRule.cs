/*
 * Checks that a blueprint's voxel count lies between a configured minimum and maximum, both
 * inclusive. On failure it returns a "many_cubes" or "few_cubes" error whose localized message
 * carries the limit that was broken.
 */
using Game.GameData;
using Game.Utils;
using SimpleJSON;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public class VoxelQuantityFreeModeRule : BaseFreeModeRule
    {
        private string _errorMaxVoxels;
        private string _errorMinVoxels;

        public VoxelQuantityFreeModeRule(int min, int max, string errorMaxVoxels, string errorMinVoxels)
        {
            Min = min;
            Max = max;
            _errorMaxVoxels = errorMaxVoxels;
            _errorMinVoxels = errorMinVoxels;
        }

        public static VoxelQuantityFreeModeRule Create(JSONNode properties, string errorMaxVoxels, string errorMinVoxels)
        {
            return new VoxelQuantityFreeModeRule(properties["min"].AsInt, properties["max"].AsInt, errorMaxVoxels, errorMinVoxels);
        }   

        public int Min { get; private set; }
        public int Max { get; private set; }

        public override FreeModeRuleError ValidateBlueprint(BlueprintDefinition bpDefinition)
        {
            // The maximum is checked first, so a blueprint breaking both limits reports only
            // "many_cubes".
            if (bpDefinition.VoxelsDef.Length > Max)
            {
                return new FreeModeRuleError("many_cubes", BuildErrorMessage(_errorMaxVoxels, Max));
            }

            // Example with Min 5 and Max 100: 120 voxels fail with 100 in the message, 3 voxels
            // fail with 5, and any count from 5 through 100 passes.
            if (bpDefinition.VoxelsDef.Length < Min)
            {
                return new FreeModeRuleError("few_cubes", BuildErrorMessage(_errorMinVoxels, Min));
            }
            return null;
        }

        private string BuildErrorMessage(string tid, int voxelsCount)
        {
            return GameInstances.LocalizationManager.getText(tid, new string[] { voxelsCount.ToString() });
        }
    }
}
