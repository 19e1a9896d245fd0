/*
 * A voxel node that ignores its definition's color. It tints its first child mesh renderer with a
 * path built from the node prefix and the uncolored default.
 */
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using Game.Utils;


public class UncoloredVoxelNodeController : VoxelNodeController
{
    protected override void SetupTexture(Game.GameData.VoxelDefinition definition)
    {
        var mesh = GetComponentInChildren<UnityEngine.MeshRenderer>();
        var texturePath = TextureChanger.PREFIX_NODE +
                          AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault();

        TextureChanger.Instance.TintTexture(mesh, texturePath);
    }
}
