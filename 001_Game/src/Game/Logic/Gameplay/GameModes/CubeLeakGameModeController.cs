/*
 * Runs the leak mode. Each outer voxel the player places gets a LeakController that keeps rolling
 * to remove the voxel again while it stays visible. Only the most recent Quantity leaks stay
 * active, kept in a first-in, first-out queue, and every removal plays a LeakVoxel task at the
 * voxel's spot. Constructor events drive Start, OnVoxelPlaced and Finish through the base class.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Utils;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes {
    public class CubeLeakGameModeController : GameModeControllerBase {
        private readonly float _leakTime;
        private readonly float _probability;
        private readonly int _quantity;
        private List<VoxelController> _outterVoxelControllers;

        /// <summary>
        /// The oldest leak is at the front; after OnVoxelPlaced the queue never holds more than
        /// _quantity entries.
        /// </summary>
        private Queue<LeakController> _lastVoxels;

        public CubeLeakGameModeController(GameVoxelConstructor constructor, CubeLeakDefinition definition) : base(constructor, definition) {
            _leakTime = definition.LeakTime;
            _quantity = definition.Quantity;
            _probability = definition.LeakProbability;
        }

        public override Color[] BackgroundColors {
            get { return new[] { ColorUtils.Create(0, 255, 160), ColorUtils.Create(22, 0, 92) }; }
        }

        protected override void Start() {
            Debug.Log("Start cube leak mode");
            _outterVoxelControllers = Constructor.ObligatoryVoxels;

            _lastVoxels = new Queue<LeakController>();
        }

        protected override void CustomUpdate() {
        }

        protected override void OnVoxelPlaced(VoxelController controller) {
            if (!controller.IsOuterVoxel) {
                return;
            }

            // Example: with Quantity 3, placing a fourth outer voxel stops the first voxel's leak
            // before the new one is queued. A Quantity below 1 makes this Dequeue run on an empty
            // queue, which throws InvalidOperationException.
            if (_lastVoxels.Count >= _quantity) {
                _lastVoxels.Dequeue().Dispose();
            }

            _lastVoxels.Enqueue(new LeakController(controller, _leakTime, _probability, RemoveVoxel));
        }

        protected override void Finish() {
            Debug.Log("Finish cube leak mode");
            foreach (var lastVoxel in _lastVoxels) {
                lastVoxel.Dispose();
            }
        }

        /// <summary>
        /// Callback handed to each LeakController and invoked when its roll succeeds.
        /// </summary>
        private void RemoveVoxel(LeakController leakController) {
            Constructor.ForceRemoveVoxel(leakController.VoxelController.GetPosition());
            leakController.Dispose();
            PlayFX(leakController.VoxelController.transform);
        }

        private void PlayFX(Transform voxelTransform) {
            TaskConfiguredManager.Instance.Execute("LeakVoxel", new TaskParams<Transform, Vector3>(voxelTransform.parent, voxelTransform.localPosition));
        }

    }
}
