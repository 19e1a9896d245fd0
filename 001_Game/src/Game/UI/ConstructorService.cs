/*
 * Drives bulk voxel placement on a GameVoxelConstructor: it can complete the whole model, add a
 * given number of missing voxels, or run a timed colorless mode. Each public entry first pauses
 * the ChainedStreakRule and passes RestoreChainStreakRule as the callback that resumes it when the
 * coroutine or colorless timer ends. Voxels added this way therefore happen while that rule is
 * paused. Coroutines run on the constructor, because this class is not a MonoBehaviour. Scans go
 * layer by layer from y = 0 upward, and they fill only controllers that are not yet visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameRules;
using UnityEngine;

namespace Game.UI
{
    public class ConstructorService
    {
        private readonly GameVoxelConstructor _constructor;
        /// <summary>
        /// Looks up VoxelController entries in the constructor's ControllersMatrix, either by
        /// position or by Y layer.
        /// </summary>
        private MatrixHelper _matrixHelper;

        public ConstructorService(GameVoxelConstructor constructor)
        {
            _constructor = constructor;
            _matrixHelper = new MatrixHelper();
        }

        /// <summary>
        /// Tutorials and fake incorrect voxels are removed before filling. Voxels then appear three
        /// at a time with 0.01 seconds between batches, and the streak rule resumes after the last
        /// one.
        /// </summary>
        public void CompleteModel()
        {
            disableChainStreak();
            _constructor.RemoveTutorials();
            _constructor.RemoveFakeIncorrectVoxels();
            _constructor.StartCoroutine(AddAllVoxels(0.01f, RestoreChainStreakRule));
        }

        /// <summary>
        /// amount is how many hidden voxels fly in. If fewer are left, only those are added, and
        /// the rule still resumes when the flight ends.
        /// </summary>
        public void OnAddManyVoxel(int amount)
        {
            disableChainStreak();
            List<Vector3> next = GetNextPositions(amount);
            _constructor.StartCoroutine(AddNextVoxels(next, 0.05f, RestoreChainStreakRule));
        }

        /// <summary>
        /// Looks the rule up on every call and does nothing when the rules manager has no
        /// ChainedStreakRule.
        /// </summary>
        private void disableChainStreak()
        {
            ChainedStreakRule rule = _constructor.RulesManager.GetRuleByType<ChainedStreakRule>();
            if (rule != null)
            {
                rule.PauseRule();
            }
        }

        /// <summary>
        /// Mirrors disableChainStreak, so a pause and its resume find the same rule, or none.
        /// </summary>
        private void RestoreChainStreakRule()
        {
            ChainedStreakRule rule = _constructor.RulesManager.GetRuleByType<ChainedStreakRule>();
            if (rule != null)
            {
                rule.ResumeRule();
            }
        }
        
        /// <summary>
        /// Loops y outermost, then x, then z, so lower layers come first. For example, with amount
        /// 2 and hidden voxels only at (0,0,1), (0,0,2) and (1,0,0), it returns (0,0,1) and
        /// (0,0,2). The count is checked after each add, so an amount of 0 or less still returns
        /// the first hidden position if one exists.
        /// </summary>
        private List<Vector3> GetNextPositions(int amount)
        {
            List<Vector3> positions = new List<Vector3>();
            int width = _constructor.BluePrintDefinition.Width;
            int height = _constructor.BluePrintDefinition.Height;
            int depth = _constructor.BluePrintDefinition.Depth;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int z = 0; z < depth; z++)
                    {
                        Vector3 position = new Vector3(x, y, z);
                        var controller = _matrixHelper.GetElement<VoxelController>(_constructor.ControllersMatrix, position);
                        if (controller != null && !controller.IsVisible)
                        {
                            positions.Add(position);
                            amount --;
                            if (amount <= 0)
                            {
                                return positions;
                            }
                        }
                    }
                }
            }
            return positions;
        }

        /// <summary>
        /// Each voxel gets a 0.5-second flight, and the next one launches after delay. After the
        /// last launch the coroutine waits one more flight time, so doAfter runs once every voxel
        /// has landed. For example, 4 positions at 0.05 give about 4 × 0.05 + 0.5 = 0.7 seconds
        /// before the callback.
        /// </summary>
        IEnumerator AddNextVoxels(List<Vector3> positions, float delay, Action doAfter)
        {
            float fliyingVoxelDuration = 0.5f;
            foreach (var position in positions)
            {
                _constructor.CreateFlyingVoxel(position, fliyingVoxelDuration);
                yield return new WaitForSeconds(delay);
            }

            yield return new WaitForSeconds(fliyingVoxelDuration);
            doAfter();
        }

        /// <summary>
        /// The batch counter carries across layers, so the pause comes after every third created
        /// voxel, whatever layer it is in. Visible controllers are skipped and not counted. doAfter
        /// runs straight after the last voxel, with no trailing wait.
        /// </summary>
        IEnumerator AddAllVoxels(float delay, Action doAfter)
        {
            int maxBatch = 3;
            int batch = 0;
            for (int i = 0; i < _constructor.ControllersMatrix[0].Count; i++)
            {
                var row = _matrixHelper.GetElementsByY<VoxelController>(_constructor.ControllersMatrix, i);
                foreach (var controller in row)
                {
                    if (controller.IsVisible)
                    {
                        continue;
                    }

                    _constructor.CreateVoxel(controller.Definition.Position);
                    batch++;
                    if (batch >= maxBatch)
                    {
                        batch = 0;
                        yield return new WaitForSeconds(delay);
                    }
                }
            }
            doAfter();
        }

        /// <summary>
        /// The optional max values clip the scan to a sub-box of the blueprint. A voxel is placed
        /// only when TryCreateVoxel accepts it; the rest are deferred to DequeuRejectedVoxels,
        /// which retries them after the full scan.
        /// </summary>
        IEnumerator AddNextVoxelStrict(float delay, int maxX = int.MaxValue, int maxY = int.MaxValue, int maxZ = int.MaxValue)
        {
            int width = Mathf.Min(maxX, _constructor.BluePrintDefinition.Width);
            int height = Mathf.Min(maxY, _constructor.BluePrintDefinition.Height);
            int depth = Mathf.Min(maxZ, _constructor.BluePrintDefinition.Depth);
            var rejectedVoxel = new List<VoxelController>();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int z = 0; z < depth; z++)
                    {
                        Vector3 position = new Vector3(x, y, z);
                        var controller = _matrixHelper.GetElement<VoxelController>(_constructor.ControllersMatrix, position);
                        if (controller != null && !controller.IsVisible)
                        {
                            if (TryCreateVoxel(controller))
                            {
                                yield return new WaitForSeconds(delay);
                            }
                            else
                            {
                                rejectedVoxel.Add(controller);
                            }
                        }
                    }
                }
            }

            yield return DequeuRejectedVoxels(rejectedVoxel, delay);
        }

        /// <summary>
        /// Keeps making passes over the deferred controllers until the list is empty. Each one
        /// TryCreateVoxel accepts is removed, followed by a wait of delay.
        /// </summary>
        private IEnumerator DequeuRejectedVoxels(List<VoxelController> rejectedVoxel, float delay)
        {
            while (rejectedVoxel.Count > 0)
            {
                for (int i = 0; i < rejectedVoxel.Count; i++)
                {
                    var voxelController = rejectedVoxel[i];
                    if (TryCreateVoxel(voxelController))
                    {
                        rejectedVoxel.Remove(voxelController);
                        yield return new WaitForSeconds(delay);
                    }
                }
            }
        }

        /// <summary>
        /// A voxel is placed when it sits on the ground layer (y = 0) or when HasVisibleNeighbor
        /// reports a visible neighbour. Visibility is checked at call time, so placement order
        /// decides which voxels pass.
        /// </summary>
        bool TryCreateVoxel(VoxelController controller)
        {
            if (controller.GetPosition().y == 0 || controller.HasVisibleNeighbor())
            {
                _constructor.CreateVoxel(controller.Definition.Position);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The rule stays paused for the colorless period, and StartColorless gets
        /// RestoreChainStreakRule to call when that period ends.
        /// </summary>
        public void StartColorlessMode(float duration)
        {
            disableChainStreak();
            _constructor.StartColorless(duration, RestoreChainStreakRule);
        }
    }
}
