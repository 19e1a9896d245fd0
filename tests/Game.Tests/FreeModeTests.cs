/*
 * Tests free-mode model saving and editing without a server, on top of EngineTest. EditorVoxel
 * stands in for an editor voxel. Its visibility is the only thing that varies, and every voxel is
 * correct, obligatory and of size 1. Rules turns a JSON array into free-mode rules, and the Voxels
 * helpers format voxels as sorted "x,y,zColour" strings, so comparisons ignore order. The tests
 * cover three areas: BlueprintDefGenerator moving a model to the origin and building its palette;
 * the flip and move calculators; and generator errors.
 */
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using Game.GameData.BlueprintGenerator;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.FreeMode.TransformationsCalculators;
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
            /// <summary>
            /// The colour is given without "#". The generator's palette and voxels add it, as the
            /// assertions show.
            /// </summary>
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
            /// <summary>
            /// These editor actions do nothing, because the generator only reads voxels.
            /// </summary>
            public void SetVisibility(bool isVisible, bool animate = false, string placeCorrectTaskName = "PlaceVoxel") { }
            public void UpdateSelectedColor(string color) { }
            public void HighlightAllNodes() { }
        }

        static List<BaseFreeModeRule> Rules(string json)
        {
            // Each array element becomes a rule through CreateRule. The cast throws if a result is
            // not a BaseFreeModeRule.
            return JSONNode.Parse(json).AsArray.Cast<JSONNode>().Select(r => (BaseFreeModeRule) FreeModeRule.CreateRule(r)).ToList();
        }

        static string Voxels(BlueprintDefinition bp)
        {
            // The colour already starts with "#", which gives strings like "0,0,0#FF0000". Sorting
            // as text puts "10,0,0" before "2,0,0".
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

            // The hidden blue voxel at 7,5,7 is left out. The four visible ones fall within the
            // quantity rule's range of 2 to 10.
            var generated = new BlueprintDefGenerator().GenerateBlueprintDefinition(
                Rules("[{\"id\":\"VOXEL_QUANTITY_RULE\",\"properties\":{\"min\":2,\"max\":10}}]"), editor);

            Assert.True(generated.Success(), generated.ErrorId);
            var bp = generated.BpDef;
            // The visible voxels span x 3–4, y 0–2 and z 2, which gives a width of 2, a height of
            // 3 and a depth of 1. They are shifted by (−3, 0, −2) to the origin.
            Assert.Equal(new[] { 2, 3, 1 }, new[] { bp.Width, bp.Height, bp.Depth });
            Assert.Equal(new[] { "#FF0000", "#00FF00" }, bp.Palette);
            Assert.Equal("0,0,0#FF0000 1,0,0#00FF00 1,1,0#FF0000 1,2,0#00FF00", Voxels(bp));
            // A round trip through ToJson and parsing keeps every voxel and colour.
            Assert.Equal(Voxels(bp), Voxels(new BlueprintDefinition(JSONNode.Parse(bp.ToJson().ToString()))));
        }

        static string Voxels(IEnumerable<VoxelDefinition> voxels)
        {
            return string.Join(" ", voxels.Select(v => $"{v.Position.x},{v.Position.y},{v.Position.z}{v.Color}").OrderBy(s => s));
        }

        [Fact]
        public void SavedModelFlippedAndMovedInTheEditorKeepsItsVoxelsAndColours()
        {
            var saved = new BlueprintDefGenerator().GenerateBlueprintDefinition(new List<BaseFreeModeRule>(), new List<IVoxelController>
            {
                new EditorVoxel(0, 0, 0, "FF0000"), new EditorVoxel(1, 0, 0, "00FF00"), new EditorVoxel(3, 0, 0, "0000FF"), new EditorVoxel(3, 1, 0, "FF0000")
            }).BpDef;
            var loaded = new BlueprintDefinition(JSONNode.Parse(saved.ToJson().ToString())).VoxelsDef.ToList();
            // Each calculator gets empty controller lists and the editor's maximum size. Only
            // their list-in, list-out methods are used.
            var size = new Vector3(FreeVoxelConstructor.MAX_X, FreeVoxelConstructor.MAX_Y, FreeVoxelConstructor.MAX_Z);
            var flip = new ModelFlipCalculator(new List<VoxelController>(), size);
            var move = new ModelMovementCalculator(new List<VoxelController>(), size);

            // A flip on x mirrors within the model's own extent of 0–3, so x becomes 3−x: red at 0
            // goes to 3, green at 1 to 2, and blue at 3 to 0.
            var flipped = flip.CalculateFlip(loaded, Vector3.right);
            Assert.Equal("0,0,0#0000FF 0,1,0#FF0000 2,0,0#00FF00 3,0,0#FF0000", Voxels(flipped));
            Assert.Equal(Voxels(loaded), Voxels(flip.CalculateFlip(flipped, Vector3.right)));
            // A flip on y mirrors over y 0–1, so the two cubes at x=3 swap colours and the others
            // rise to y=1.
            Assert.Equal("0,1,0#FF0000 1,1,0#00FF00 3,0,0#FF0000 3,1,0#0000FF", Voxels(flip.CalculateFlip(loaded, Vector3.up)));

            // Moving left takes x down by one. Voxels at x=0 wrap to the far side, at 10 here.
            var wrapped = move.CalculateMovement(flipped, Vector3.left);
            Assert.Equal("1,0,0#00FF00 10,0,0#0000FF 10,1,0#FF0000 2,0,0#FF0000", Voxels(wrapped));
            Assert.Equal(Voxels(flipped), Voxels(move.CalculateMovement(wrapped, Vector3.right)));
            var raised = move.CalculateMovement(move.CalculateMovement(flipped, Vector3.forward), Vector3.up);
            // Forward raises z by one and up raises y by one, so blue moves from 0,0,0 to 0,1,1.
            Assert.Equal("0,1,1#0000FF 0,2,1#FF0000 2,1,1#00FF00 3,1,1#FF0000", Voxels(raised));

            // The "#" is removed because EditorVoxel takes bare colours. The generator moves the
            // model back down by one in y and z, so it matches the flipped model.
            var resaved = new BlueprintDefGenerator().GenerateBlueprintDefinition(new List<BaseFreeModeRule>(),
                raised.Select(v => (IVoxelController) new EditorVoxel((int) v.Position.x, (int) v.Position.y, (int) v.Position.z, v.Color.TrimStart('#'))).ToList());
            Assert.True(resaved.Success(), resaved.ErrorId);
            Assert.Equal(Voxels(flipped), Voxels(resaved.BpDef.VoxelsDef));
        }

        [Fact]
        public void FloatingVoxelsAndTooManyVoxelsAreRejected()
        {
            // 2,2,0 touches neither of the two stacked voxels.
            var floating = new List<IVoxelController>
            {
                new EditorVoxel(0, 0, 0, "FF0000"), new EditorVoxel(0, 1, 0, "FF0000"), new EditorVoxel(2, 2, 0, "FF0000")
            };
            var quantity = Rules("[{\"id\":\"VOXEL_QUANTITY_RULE\",\"properties\":{\"min\":1,\"max\":2}}]");

            Assert.Equal("floating", new BlueprintDefGenerator().GenerateBlueprintDefinition(new List<BaseFreeModeRule>(), floating).ErrorId);
            // When both problems apply, the too-many error (3 voxels over a maximum of 2) is
            // reported, not the floating one.
            Assert.Equal("many_cubes", new BlueprintDefGenerator().GenerateBlueprintDefinition(quantity, floating).ErrorId);
            // The first two voxels form a stack, with no floating one and no rules, and are
            // accepted.
            Assert.True(new BlueprintDefGenerator().GenerateBlueprintDefinition(new List<BaseFreeModeRule>(), floating.Take(2).ToList()).Success());
        }
    }
}
