/*
 * Shifts every voxel definition one step by dir and wraps any coordinate that leaves the grid to
 * the opposite side. It returns new FreeVoxelDefinitions with the original colours and does not
 * change the input list.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.GameData;
using Game.Logic.FreeMode;
using Game.Logic.Gameplay.Constructor;

namespace Game.Logic.FreeMode.TransformationsCalculators{
    public class ModelMovementCalculator : BaseTransformationsCalculators {
        private FreeStyleUsher _usherStrategy;

        public ModelMovementCalculator(List<VoxelController> currentVisibleVoxels, Vector3 maxPositions) : base(currentVisibleVoxels, maxPositions) { _usherStrategy = _usherStrategy; }

        public List<VoxelDefinition> CalculateMovement(List<VoxelDefinition> copyCurrentVisibleVoxelsDefinitions, Vector3 dir) {
            List<VoxelDefinition> newVoxels = new List<VoxelDefinition>();

            foreach (var voxel in copyCurrentVisibleVoxelsDefinitions) {
                Vector3 newPos = voxel.Position;
                newPos = RoundPosition(newPos);
                newPos = ClampNewMovementPosition(newPos, dir);

                VoxelDefinition newVoxel = new FreeVoxelDefinition((int)newPos.x, (int)newPos.y, (int)newPos.z, voxel.Color);

                newVoxels.Add(newVoxel);
            }

            return newVoxels;
        }

        private Vector3 ClampNewMovementPosition(Vector3 newPos, Vector3 dir) {
            newPos.x += dir.x;
            newPos.y += dir.y;
            newPos.z += dir.z;

            // Wrapping works per axis. With a size of 10, x=9 moved +1 gives 10 and becomes 0, and
            // x=0 moved -1 gives -1 and becomes 9. A step that crosses an edge always lands on 0
            // or on the size minus 1.
            if (newPos.x >= _maxPositions.x) { newPos.x = 0; } else if (newPos.x < 0) { newPos.x = _maxPositions.x - 1; }
            if (newPos.y >= _maxPositions.y) { newPos.y = 0; } else if (newPos.y < 0) { newPos.y = _maxPositions.y - 1;  }
            if (newPos.z >= _maxPositions.z) { newPos.z = 0; } else if (newPos.z < 0) { newPos.z = _maxPositions.z - 1;  }
            
            return newPos;
        }
    }
}
