/*
 * Rejects blueprints containing voxels that are not supported by the bottom layer, either directly
 * or through a chain of face neighbours. It puts the voxels into a grid and marks the bottom-layer
 * voxels as placed. It then keeps spreading placement to neighbours until a pass adds nothing. If
 * any voxel is left unplaced, the blueprint fails with a "floating" error and a localized message.
 */
using System.Collections.Generic;
using Game.GameData;
using Game.Utils;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public class ConnectionsFreeModeRule : BaseFreeModeRule
    {
        /// <summary>
        /// Localization text id for the failure message.
        /// </summary>
        private string _errorConnections;

        public ConnectionsFreeModeRule(string errorConnections)
        {
            _errorConnections = errorConnections;
        }

        public override FreeModeRuleError ValidateBlueprint(BlueprintDefinition bpDefinition)
        {
            if (!IsBlueprintAbleToBeBuilt(bpDefinition))
            {
                return new FreeModeRuleError("floating", BuildErrorMessage(_errorConnections));
            }
            return null;
        }

        private bool IsBlueprintAbleToBeBuilt(BlueprintDefinition bpDef)
        {
            var matrixHelper = new MatrixHelper();
            // Grids are indexed [x][y][z] and sized from the blueprint's width, height and depth;
            // voxel positions are truncated to ints.
            List<List<List<VoxelDefinition>>> BPmatrix = matrixHelper.InitMatrix<VoxelDefinition>(bpDef.Width, bpDef.Height, bpDef.Depth);
            List<List<List<bool>>> placedMatrix = matrixHelper.InitMatrix<bool>(bpDef.Width, bpDef.Height, bpDef.Depth);
            int placedVoxelCounter = 0;

            foreach (VoxelDefinition voxelDef in bpDef.VoxelsDef)
            {
                // If two definitions share a position, the later one overwrites the cell. The
                // final count then falls short of VoxelsDef.Length, and validation fails.
                BPmatrix[(int)voxelDef.Position.x][(int)voxelDef.Position.y][(int)voxelDef.Position.z] = voxelDef;
            }

            // Neighbours are looked up once per voxel, so each pass only reads this map and the
            // placed grid.
            Dictionary<VoxelDefinition, Dictionary<Voxel.Side, VoxelDefinition>> voxelsNeighbours = new Dictionary<VoxelDefinition, Dictionary<Voxel.Side, VoxelDefinition>>();

            foreach (VoxelDefinition voxelDef in bpDef.VoxelsDef)
            {
                voxelsNeighbours.Add(voxelDef, matrixHelper.GetDirectNeighbours<VoxelDefinition>(BPmatrix, voxelDef.Position));
            }

            bool flag = true;
            // Each pass either places at least one new voxel or ends the loop, so there are at
            // most one pass per voxel plus one. Because y runs outermost and upward, a straight
            // column standing on the floor is placed in a single pass. A voxel hanging from a
            // higher one may need extra passes.
            while (flag)
            {
                flag = false;
                for (int y = 0; y < bpDef.Height; y++)
                {
                    for (int x = 0; x < bpDef.Width; x++)
                    {
                        for (int z = 0; z < bpDef.Depth; z++)
                        {
                            VoxelDefinition current = BPmatrix[x][y][z];
                            if (current == null) continue;
                            if (placedMatrix[(int)current.Position.x][(int)current.Position.y][(int)current.Position.z]) continue;
                            //Check if for base layer (y == 0), or any neighbour is already placed
                            if (y == 0 || AnyNeighbourPlaced(voxelsNeighbours[current], placedMatrix))
                            {
                                flag = true;
                                placedMatrix[(int)current.Position.x][(int)current.Position.y][(int)current.Position.z] = true;
                                placedVoxelCounter++;
                            }
                        }
                    }
                }
            }

            // Example: voxels at (0,0,0) and (0,1,0) are both placed. Adding one at (2,3,2), with
            // no voxel next to it, leaves 2 of 3 placed, so this returns false.
            return placedVoxelCounter == bpDef.VoxelsDef.Length;
        }

        /// <summary>
        /// Returns true as soon as one neighbour is marked placed.
        /// </summary>
        private bool AnyNeighbourPlaced(Dictionary<Voxel.Side, VoxelDefinition> neighbours, List<List<List<bool>>> placedMatrix)
        {
            foreach (VoxelDefinition voxelDef in neighbours.Values)
            {
                if (placedMatrix[(int)voxelDef.Position.x][(int)voxelDef.Position.y][(int)voxelDef.Position.z] == true)
                {
                    return true;
                }
            }
            return false;
        }
        private string BuildErrorMessage(string tid)
        {
            return GameInstances.LocalizationManager.getText(tid);
        }
    }
}
