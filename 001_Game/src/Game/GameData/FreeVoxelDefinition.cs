/*
 * Builds a voxel definition directly from integer coordinates and a color, with an empty flag
 * list.
 */
using UnityEngine;

namespace Game.GameData
{
    public class FreeVoxelDefinition : VoxelDefinition
    {
        public FreeVoxelDefinition(int x, int y, int z, string color) : base(new Vector3(x, y, z), color)
        {
        }
    }
}
