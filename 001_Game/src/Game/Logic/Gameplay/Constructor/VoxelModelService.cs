/*
 * Helper routines over a 3D grid of voxel controllers or definitions, walked through MatrixHelper.
 * They mark outer voxels and collect the obligatory ones, order colors by first appearance, and
 * tint all voxels and floor nodes to one color or back to each voxel's current color.
 */
using System.Collections.Generic;
using Game.GameData;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelModelService
    {
        private readonly MatrixHelper _matrixHelper = new MatrixHelper();

        public List<VoxelController> GetObligatoryVoxels(List<List<List<VoxelController>>> controllers)
        {
            var obligatory = new List<VoxelController>();
            foreach (var controller in _matrixHelper.GetElements(controllers))
            {
                // A voxel with fewer than six direct neighbours, as counted by MatrixHelper, is
                // marked outer. This happens before the same voxel's obligatory check.
                if (_matrixHelper.GetDirectNeighbours(controllers, controller.Definition.Position).Count < 6)
                {
                    controller.SetOuterVoxel();
                }
                if (controller.IsObligatoryVoxel())
                {
                    obligatory.Add(controller);
                }
            }
            return obligatory;
        }

        /// <summary>
        /// Lists colors in the order they first appear, scanning layers from y = 0 upward, then
        /// appends palette colors never used, each color once. For example, layer 0 red and layer 1
        /// blue and red, with palette red, blue, green, give red, blue, green.
        /// </summary>
        public List<string> GetColorOrderByAparition(List<List<List<VoxelDefinition>>> definitions, BlueprintDefinition bpDef)
        {
            var order = new List<string>();
            for (int y = 0; y < bpDef.Height; y++)
            {
                foreach (var definition in _matrixHelper.GetElementsByY(definitions, y))
                {
                    if (!order.Contains(definition.Color))
                    {
                        order.Add(definition.Color);
                    }
                }
            }
            foreach (var color in bpDef.Palette)
            {
                if (!order.Contains(color))
                {
                    order.Add(color);
                }
            }
            return order;
        }

        /// <summary>
        /// Overrides the tint of every voxel with one color; floor voxel nodes are tinted too, but
        /// only when a list is given.
        /// </summary>
        public void TintAllVoxels(string color, List<List<List<VoxelController>>> controllers, List<FloorVoxelController> floorVoxels)
        {
            foreach (var controller in _matrixHelper.GetElements(controllers))
            {
                controller.TintColor(color);
            }
            if (floorVoxels == null)
            {
                return;
            }
            foreach (var floorVoxel in floorVoxels)
            {
                floorVoxel.TintNode(color);
            }
        }

        /// <summary>
        /// Re-tints each voxel with its own CurrentColor, undoing a TintAllVoxels call, and resets
        /// the floor node tints when a list is given.
        /// </summary>
        public void ResetVoxelsColor(List<List<List<VoxelController>>> controllers, List<FloorVoxelController> floorVoxels)
        {
            foreach (var controller in _matrixHelper.GetElements(controllers))
            {
                controller.TintColor(controller.CurrentColor);
            }
            if (floorVoxels == null)
            {
                return;
            }
            foreach (var floorVoxel in floorVoxels)
            {
                floorVoxel.ResetNodeTint();
            }
        }
    }
}
