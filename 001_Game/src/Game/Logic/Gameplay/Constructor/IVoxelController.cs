/*
 * Contract for one voxel in play: its definition, its neighbours' definitions by side, its current
 * color, and its visibility and correctness. It can be shown or hidden, have its selected color
 * updated and highlight its nodes. SetVisibility defaults to no animation and the "PlaceVoxel"
 * task name.
 */
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public interface IVoxelController
    {
        VoxelDefinition Definition { get; }
        Dictionary<Voxel.Side, VoxelDefinition> NeighborsDefinition { get; }
        string CurrentColor { get; }
        string GetPlatformId { get; }
        bool IsVisible { get; }
        bool IsCorrect { get; }
        bool IsOuterVoxel { get; }
        bool IsActiveAndEnabled { get; }
        Vector3 GetPosition();
        int GetSize();
        bool IsInnerVoxel();
        bool IsObligatoryVoxel();
        void SetVisibility(bool isVisible, bool animate = false, string placeCorrectTaskName = "PlaceVoxel");
        void UpdateSelectedColor(string color);
        void HighlightAllNodes();
    }
}
