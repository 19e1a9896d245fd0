/*
 * Rotates the visible voxels of the free-mode model and returns a map from new voxel definitions
 * to their positions. Both paths hide each visible controller and remove it from the shared
 * visible list, so the caller has to place the returned definitions. The returned dictionary is a
 * single instance cleared at the start of each call, so a later call overwrites what an earlier
 * one returned.
 */
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Logic.FreeMode.TransformationsCalculators{
    public class ModelRotationCalculator : BaseTransformationsCalculators {
        private Dictionary<VoxelDefinition, Vector3> _voxelsRotated;
        private FreeStyleUsher _usherStrategy;

        public ModelRotationCalculator(List<VoxelController> currentVisibleVoxels, Vector3 maxPositions, FreeStyleUsher usherStrategy) : base(currentVisibleVoxels, maxPositions) {
            _usherStrategy = usherStrategy;
			_voxelsRotated = new Dictionary<VoxelDefinition, Vector3>();
        }

		public Dictionary<VoxelDefinition, Vector3> CalculateRotationY() {
			_voxelsRotated.Clear();
			// Loops over a copy because the body removes entries from the list being read.
			foreach (VoxelController voxelController in new List<VoxelController>(_currentVisibleVoxels)) {
				if (voxelController.IsVisible) {
					voxelController.SetVisibility(false, false, "PlaceVoxel");
					_currentVisibleVoxels.Remove(voxelController);

					Vector3 pos = voxelController.Definition.Position;
					// Quarter turn about Y done in grid arithmetic: with SizeX 10, (2,3,4) goes to
					// (5,3,2).
					Vector3 newPos = new Vector3(_usherStrategy.SizeX - 1 - pos.z, pos.y, pos.x);

					VoxelDefinition voxelDefinition = new FreeVoxelDefinition((int)newPos.x, (int)newPos.y, (int)newPos.z, voxelController.CurrentColor);
					_voxelsRotated[voxelDefinition] = newPos;
				}
			}

			return _voxelsRotated;
		}

		public Dictionary<VoxelDefinition, Vector3> CalculateRotation(Vector3 dir, float angle) {
			_voxelsRotated.Clear();
            CalculateVoxelsRotatedNewPositions(dir, angle);
			SetVoxelsRotatedNewPositions();

			return _voxelsRotated;
        }

		private void CalculateVoxelsRotatedNewPositions(Vector3 dir, float angle) {
			Transform voxelsPivot = _usherStrategy.GetVoxelsRotationContainer();

			Vector3 modelCenter = new Vector3(0, Mathf.Ceil(_maxPositions.y/2f), 0);
			// Turns the real pivot transform so the child voxel transforms report rotated world
			// positions. Those positions are read and rounded below, and then the pivot is turned
			// back.
			voxelsPivot.RotateAround(modelCenter, dir, angle);

            List<VoxelController> aux = new List<VoxelController>(_currentVisibleVoxels);
            foreach (var voxelController in aux) {
                if (voxelController.IsVisible) {
					Vector3 newPos = voxelController.transform.position;
                    newPos = RoundPosition(newPos);

					VoxelDefinition voxelDefinition = new FreeVoxelDefinition((int)newPos.x, (int)newPos.y, (int)newPos.z, voxelController.CurrentColor);

					_voxelsRotated[voxelDefinition] = newPos;
                    voxelController.SetVisibility(false, false, "PlaceVoxel");
                    _currentVisibleVoxels.Remove(voxelController);
                }
            }
			voxelsPivot.RotateAround(modelCenter, dir, -angle);
			voxelsPivot.localPosition = Vector3.zero;
		}

        private void SetVoxelsRotatedNewPositions() {
			Transform newPivot = _usherStrategy.GetVoxelsContainer(Vector3.zero);
			// The keys are copied first because the loop writes back into the dictionary.
			List<VoxelDefinition> voxelsRotatedKeys = _voxelsRotated.Keys.ToList();
            foreach (var voxelRotatedKey in voxelsRotatedKeys) {
				// Converts the stored world position into the voxel container's local space. The
				// key gets the rounded cell and the value keeps the unrounded point.
				Vector3 newPos = newPivot.InverseTransformPoint(_voxelsRotated[voxelRotatedKey]);
				voxelRotatedKey.Position = RoundPosition(newPos);
				_voxelsRotated[voxelRotatedKey] = newPos;
			}
        }
    }
}
