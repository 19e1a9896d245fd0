/*
 * Contract for laying a blueprint model out across platforms. It is set up with a blueprint, a
 * parent transform and a platform texture name, then shown platform by platform or all at once.
 * Position lookups map a voxel position to its platform id, its container transforms and a
 * boundary test.
 */
using Game.GameData;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public interface IModelsUsher
    {
        int NumWidthPlatforms { get; }
        int NumDepthPlatforms { get; }
        void Initialize(BlueprintDefinition bpDef, Transform parent, string platformTextureName);
        bool HasNextPlatform();
        void ShowNextPlatform();
        void ShowAllPlatforms();
        void CenterAtPlatform(string platId, int x, int z);
        string CurrentPlatformId();
        int CurrentPlatformTotalVoxels();
        string GetPlatformId(Vector3 position);
        Transform GetVoxelsContainer(Vector3 position);
        Transform GetInnerVoxelContainer(Vector3 position);
        bool IsBoundaryPosition(Vector3 position);
        Transform GetEmptyLevelParent();
        void SetPlatformEnable(bool enable);
        PlatformController GetPlatformController();
    }
}
