/*
 * A voxel that ignores the chosen color. Texture setup and color selection both tint it with the
 * uncolored default and mark it as the right color. Its current color becomes the definition's
 * color, not the argument.
 */
using Game.Logic.Gameplay.Constructor;
using Game.Utils;
using Game.Facades;
using Game.GameData;

public class UncoloredVoxelController : VoxelController
{
    public override void SetSelectedColor(string color)
    {
        CurrentColor = definition.Color;       
        TextureChanger.Instance.TintTexture(cubeOK, AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault());
        SetIsRightColor(true);
    }

    protected override void SetupTexture(VoxelDefinition definition)
    {
        TextureChanger.Instance.TintTexture(cubeOK, AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault());
        SetIsRightColor(true);
    }
}
