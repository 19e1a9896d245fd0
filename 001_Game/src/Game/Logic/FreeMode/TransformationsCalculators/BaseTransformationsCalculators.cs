/*
 * Shared base for the free-mode voxel transforms. It holds the live list of visible voxel
 * controllers and the grid size on each axis.
 */
using System.Collections.Generic;
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

namespace Game.Logic.FreeMode.TransformationsCalculators{
    public class BaseTransformationsCalculators{
        
        protected List<VoxelController> _currentVisibleVoxels;
		protected Vector3 _maxPositions;

        public BaseTransformationsCalculators(List<VoxelController> currentVisibleVoxels, Vector3 maxPositions) {
            _currentVisibleVoxels = currentVisibleVoxels;
			_maxPositions = maxPositions;
        }

        /// <summary>
        /// Snaps each axis to the nearest whole cell; halves go to the even value, so 2.5 becomes 2
        /// and 3.5 becomes 4.
        /// </summary>
        protected Vector3 RoundPosition(Vector3 pos){
			pos.x = Mathf.RoundToInt(pos.x);
			pos.y = Mathf.RoundToInt(pos.y);
			pos.z = Mathf.RoundToInt(pos.z);
            return pos;
        }
    }
}
