/*
 * Mirrors a voxel model along the axis given by dir. CalculateFlip first measures each voxel's
 * coordinate along that axis as the length of its position scaled by dir, and keeps the lowest
 * value, the highest value and their midpoint. It then maps every rounded position to its mirror
 * inside that span and rebuilds it as a new FreeVoxelDefinition with the same colour. A model only
 * one cell thick on that axis comes back as the same list.
 */
using System;
using System.Collections.Generic;
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

namespace Game.Logic.FreeMode.TransformationsCalculators{
    public class ModelFlipCalculator : BaseTransformationsCalculators{
        private int _minPos;
        private int _maxPos;
        private float _middlePos;

        public ModelFlipCalculator(List<VoxelController> currentVisibleVoxels, Vector3 maxPositions) : base(currentVisibleVoxels, maxPositions) { }


        public List<VoxelDefinition> CalculateFlip(List<VoxelDefinition> copyCurrentVisibleVoxelsDefinitions, Vector3 dir) {
            this.CalculateModelBoundaries(copyCurrentVisibleVoxelsDefinitions, dir);
            if (this._minPos == this._maxPos){
                return copyCurrentVisibleVoxelsDefinitions;
            }

            List<VoxelDefinition> newVoxels = new List<VoxelDefinition>(); 
            foreach (VoxelDefinition voxel in copyCurrentVisibleVoxelsDefinitions) {
                Vector3 originPos = voxel.Position;
                originPos = RoundPosition(originPos);
                originPos = this.CalculateNewPosition(originPos, dir);
                VoxelDefinition newVoxel = new FreeVoxelDefinition((int) originPos.x, (int) originPos.y, (int) originPos.z, voxel.Color);
                newVoxels.Add(newVoxel);
			}

            return newVoxels;
        }

        private void CalculateModelBoundaries(List<VoxelDefinition> visibleVoxels,  Vector3 dir){
            this._minPos = Int32.MaxValue;
            this._maxPos = Int32.MinValue;
            foreach (VoxelDefinition voxel in visibleVoxels) {
                Vector3 newVec = voxel.Position;
                newVec.Scale(dir);
				float newMagnitude = newVec.magnitude;
                // A magnitude is never negative, so for a unit axis this is the absolute
                // coordinate. Convert.ToInt32 rounds it to the nearest integer, with halves going
                // to even.
                if (newMagnitude < _minPos) { _minPos = Convert.ToInt32(newMagnitude); }
                if (newMagnitude > _maxPos) { _maxPos = Convert.ToInt32(newMagnitude); }
            }
            _middlePos = (_minPos + _maxPos) / 2f;
        }

        private Vector3 CalculateNewPosition(Vector3 originPos, Vector3 dir) {
            Vector3 posVector = originPos;

            posVector.Scale(dir);
            float originMagnitude = posVector.magnitude;

            //Si no es exactamente el medio
            if (_middlePos != originMagnitude){
                Vector3 vec = originPos;
                vec.Scale(dir);

                // For a dir component of 1 this clears that axis and keeps the others. For
                // example, (3,4,1) with dir (1,0,0) becomes (0,4,1) before the mirrored x is
                // added.
                originPos -= vec;
                if (originMagnitude == _minPos){
                    originPos += _maxPos * dir;
                }else if (originMagnitude == _maxPos){
                    originPos += _minPos * dir;
                }else if (originMagnitude < _middlePos){
                    // Example: a span of 2..5 gives midpoint 3.5. x=3 is one above the minimum, so
                    // it lands one below the maximum at 4, and x=4 lands at 3.
                    int minPosDiff = Convert.ToInt32(originMagnitude - _minPos);
                    originPos += (_maxPos - minPosDiff) * dir;
                }else if (originMagnitude > _middlePos){
                    int maxPosDiff = Convert.ToInt32(_maxPos - originMagnitude);
                    originPos += (_minPos + maxPosDiff) * dir;
                }

            }

            return originPos;
        }
    }
}
