/*
 * Runs the glitch storm mode. On start it shuffles a copy of the constructor's obligatory voxels
 * and arms a random timer. Each update counts the timer down; at zero it turns one eligible voxel
 * into a glitch voxel and plays the ForceVoxelWrong task on it. A voxel is eligible when its index
 * is not taken, it is not visible, and HasVisibleNeighbor is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Utils;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes {
    public class GlitchStormGameModeController : GameModeControllerBase {
        private List<VoxelController> _outterVoxelControllers;
        /// <summary>
        /// Indices into the shuffled list, not voxel positions. Entries are only ever added, so
        /// each voxel is used at most once after Start.
        /// </summary>
        private List<int> _takenPositions;
        private readonly float _minTime;
        private readonly float _maxtime;
        private float _remainingTime;

        public GlitchStormGameModeController(GameVoxelConstructor constructor, GlitchStormDefinition definition) : base(constructor, definition) {
            _minTime = definition.MinTime;
            _maxtime = definition.MaxTime;
        }

        public override Color[] BackgroundColors {
            get { return new[] { ColorUtils.Create(32, 32, 32), ColorUtils.Create(127, 188, 201) }; }
        }

        protected override void Start() {
            Debug.Log("Start glitch storm mode");
            _takenPositions = new List<int>();
            _outterVoxelControllers = Constructor.ObligatoryVoxels;

            var rnd = new System.Random();
            // OrderBy with a fresh random key per element shuffles the voxels. ToList makes a new
            // list, so Constructor.ObligatoryVoxels keeps its own order.
            _outterVoxelControllers = _outterVoxelControllers.OrderBy(x => rnd.Next()).ToList();

            _remainingTime = GetTimeToNextGlitch();
        }

        protected override void CustomUpdate() {
            // The delay is rearmed before this frame's delta is subtracted, so each new delay is
            // shortened by one frame. Example: with MinTime 2 and MaxTime 5, each glitch follows
            // the previous one by 2 to 5 seconds.
            if (_remainingTime <= 0) {
                _remainingTime = GetTimeToNextGlitch();
                CreateGlitchVoxel();
            }
            _remainingTime -= Time.deltaTime;
        }
        
        protected override void OnVoxelPlaced(VoxelController controller) {
        }

        private float GetTimeToNextGlitch() {
            return UnityEngine.Random.Range(_minTime, _maxtime);
        }

        protected override void Finish() {
            Debug.Log("Finish glitch storm mode");
        }

        private void CreateGlitchVoxel() {
            var voxelController = GetFreeOutterVoxel();
            // When no voxel qualifies, nothing is created, but the timer has already been rearmed,
            // so the search retries after the next delay.
            if (voxelController != null) {
                var glitch = Constructor.CreateGlitchVoxel(voxelController.GetPosition());
                PlayFX(glitch.transform);
            }
        }

        private VoxelController GetFreeOutterVoxel() {
            VoxelController returnValue = null;
            for (int i = 0; i < _outterVoxelControllers.Count; ++i) {
                // Scans in shuffled order and takes the first qualifying voxel, so the random
                // order decides which voxel glitches.
                if(!_takenPositions.Contains(i) && !_outterVoxelControllers[i].IsVisible && _outterVoxelControllers[i].HasVisibleNeighbor()) {
                    returnValue = _outterVoxelControllers[i];
                    _takenPositions.Add(i);
                    break;
                }
            }
            return returnValue;
        }

        private void PlayFX(Transform voxelTransform) {
            TaskConfiguredManager.Instance.Execute("ForceVoxelWrong", new TaskParams<Transform>(voxelTransform));
        }

    }
}
