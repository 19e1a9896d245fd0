/*
 * Drives one voxel's leak. The constructor starts a coroutine on the voxel that, while the voxel
 * is visible, waits the leak time and then rolls to call back the owner for removal. Dispose stops
 * that coroutine.
 */
using System;
using System.Collections;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes {
    public class LeakController {
        private readonly float _leakTime;
        private readonly float _probability;
        private readonly Action<LeakController> _onRemoveVoxel;
        private Coroutine _leakCoroutine;

        public LeakController(VoxelController voxelController, float leakTime, float leakProbability, Action<LeakController> onRemoveVoxel) {
            _leakTime = leakTime;
            VoxelController = voxelController;
            _probability = leakProbability;
            _onRemoveVoxel = onRemoveVoxel;
            _leakCoroutine = VoxelController.StartCoroutine(TryLeak(_leakTime));
        }

        public VoxelController VoxelController { get; private set; }

        private IEnumerator TryLeak(float time) {
            // Visibility is tested before each wait, so the roll after a wait runs even if the
            // voxel became invisible during it.
            while (VoxelController.IsVisible) {
                yield return new WaitForSeconds(time);
                TryRemoveVoxel();
            }
        }

        private void TryRemoveVoxel() {
            // With int arguments Range returns 0..99, so _probability acts as a percent chance;
            // for example, 25 matches 25 of the 100 values.
            if (UnityEngine.Random.Range(0, 100) < _probability) {
                _onRemoveVoxel(this);
            }
        }

        public void Dispose() {
            VoxelController.StopCoroutine(_leakCoroutine);
        }
    }
}
