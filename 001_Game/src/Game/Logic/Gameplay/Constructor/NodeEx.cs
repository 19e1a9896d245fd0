/*
 * Sets a voxel node's highlight from a selected color. A match with the neighbor definition's
 * color highlights the node; anything else resets it to its normal look.
 */
namespace Game.Logic.Gameplay.Constructor
{
	public static class NodeEx
    {
        public static void OnColorSelected(this VoxelNodeController node, string color)
        {
            var matches = node.NeighborDefinition.Color.Equals(color);
            if (matches)
            {
                Highlight(node);
            }
            else
            {
                Reset(node);
            }
        }

        private static void Reset(VoxelNodeController node)
        {
            node.Reset();
        }

        private static void Highlight(VoxelNodeController node)
        {
            node.Highlight();
        }
	}
}
