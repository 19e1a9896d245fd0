/*
 * A clickable blocker. While enabled, it turns on multi-pointer taps, and each tap asks the stored
 * constructor to place its first available voxel. Disabling it turns multi-pointer taps off again.
 */
using UnityEngine;
using Game.Utils;
using Game.Logic.Gameplay.Constructor;

public class TapeableBlockerController : ClickeableGameObject
{
    private GameVoxelConstructor constructor;

    public void SetEnabled(bool enabled, GameVoxelConstructor constructor)
    {
        gameObject.SetActive(enabled);
        this.constructor = constructor;
        
        if(enabled)
            inputManager.enableMultplePointersTap();
        else
            inputManager.disableMultiplePointersTap();
    }

    public override void OnTap()
    {
        // A tap before any constructor has been stored does nothing.
        if (constructor == null)
            return;

        constructor.PlaceFirstAvailableVoxel();
    }

    public override void OnHold()
    {
        
    }
}
