/*
 * A floor tile whose top node comes from the uncolored node prefab; everything else is inherited.
 */
using Garvotor.Utils.Assets;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

public class UncoloredFloorVoxelController : FloorVoxelController
{
    protected override GameObject CreateNodeGameObject()
    {
        return MonoBehaviour.Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelNodeUncolored"));
    }
}
