using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using Game.GameData.BlueprintGenerator;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.Gameplay.Constructor;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Saving a free-mode model: the editor's visible voxels go through BlueprintDefGenerator and the server's free-mode rules.
    public class FreeModeTests : EngineTest
    {
        // A voxel as the free-mode editor shows it.
        class EditorVoxel : IVoxelController
        {
            public EditorVoxel(int x, int y, int z, string color, bool visible = true)
            {
                Definition = new FreeVoxelDefinition(x, y, z, color);
                IsActiveAndEnabled = visible;
            }

            public VoxelDefinition Definition { get; }
            public Dictionary<Voxel.Side, VoxelDefinition> NeighborsDefinition { get; } = new Dictionary<Voxel.Side, VoxelDefinition>();
            public string CurrentColor => Definition.Color;
            public string GetPlatformId => "free";
            public bool IsVisible => IsActiveAndEnabled;
            public bool IsCorrect => true;
            public bool IsOuterVoxel => true;
            public bool IsActiveAndEnabled { get; }
            public Vector3 GetPosition() => Definition.Position;
            public int GetSize() => 1;
            public bool IsInnerVoxel() => false;
            public bool IsObligatoryVoxel() => true;
            public void SetVisibility(bool isVisible, bool animate = false, string placeCorrectTaskName = "PlaceVoxel") { }
            public void UpdateSelectedColor(string color) { }
            public void HighlightAllNodes() { }
        }

        static List<BaseFreeModeRule> Rules(string json)
        {
            return JSONNode.Parse(json).AsArray.Cast<JSONNode>().Select(r => (BaseFreeModeRule) FreeModeRule.CreateRule(r)).ToList();
        }

        static string Voxels(BlueprintDefinition bp)
        {
            return string.Join(" ", bp.VoxelsDef.Select(v => $"{v.Position.x},{v.Position.y},{v.Position.z}{v.Color}").OrderBy(s => s));
        }

        [Fact]
        public void ModelMovedAwayFromTheCornerIsSavedAtTheOriginWithItsVoxelsAndColours()
        {
            var editor = new List<IVoxelController>
            {
                new EditorVoxel(3, 0, 2, "FF0000"), new EditorVoxel(4, 0, 2, "00FF00"), new EditorVoxel(4, 1, 2, "FF0000"),
                new EditorVoxel(4, 2, 2, "00FF00"), new EditorVoxel(7, 5, 7, "0000FF", visible: false)
            };

            var generated = new BlueprintDefGenerator().GenerateBlueprintDefinition(
                Rules("[{\"id\":\"VOXEL_QUANTITY_RULE\",\"properties\":{\"min\":2,\"max\":10}}]"), editor);

            Assert.True(generated.Success(), generated.ErrorId);
            var bp = generated.BpDef;
            Assert.Equal(new[] { 2, 3, 1 }, new[] { bp.Width, bp.Height, bp.Depth });
            Assert.Equal(new[] { "#FF0000", "#00FF00" }, bp.Palette);
            Assert.Equal("0,0,0#FF0000 1,0,0#00FF00 1,1,0#FF0000 1,2,0#00FF00", Voxels(bp));
            Assert.Equal(Voxels(bp), Voxels(new BlueprintDefinition(JSONNode.Parse(bp.ToJson().ToString()))));
        }

        [Fact]
        public void FloatingVoxelsAndTooManyVoxelsAreRejected()
        {
            var floating = new List<IVoxelController>
            {
                new EditorVoxel(0, 0, 0, "FF0000"), new EditorVoxel(0, 1, 0, "FF0000"), new EditorVoxel(2, 2, 0, "FF0000")
            };
            var quantity = Rules("[{\"id\":\"VOXEL_QUANTITY_RULE\",\"properties\":{\"min\":1,\"max\":2}}]");

            Assert.Equal("floating", new BlueprintDefGenerator().GenerateBlueprintDefinition(new List<BaseFreeModeRule>(), floating).ErrorId);
            Assert.Equal("many_cubes", new BlueprintDefGenerator().GenerateBlueprintDefinition(quantity, floating).ErrorId);
            Assert.True(new BlueprintDefGenerator().GenerateBlueprintDefinition(new List<BaseFreeModeRule>(), floating.Take(2).ToList()).Success());
        }
    }
}
