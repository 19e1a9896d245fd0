/*
 * Builds a blueprint from the active voxels of a model and then validates it. ExtractModelData
 * collects voxel positions, a color palette and the bounding box, shifting positions so the
 * minimum corner sits at zero. GenerateJson writes these into a JSON blueprint with the y and z
 * axes swapped. The JSON is wrapped in a BlueprintDefinition and checked by BlueprintDefChecker.
 * The outcome is a GeneratedBlueprint holding either the definition or the first rule error.
 */
using System;
using System.Collections.Generic;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.Gameplay.Constructor;
using SimpleJSON;
using UnityEngine;

namespace Game.GameData.BlueprintGenerator
{
    public class BlueprintDefGenerator
    {
        /// <summary>
        /// Success() on the returned object is false when any rule rejects the model. The rules
        /// list also gains the connections rule through the checker.
        /// </summary>
        public GeneratedBlueprint GenerateBlueprintDefinition(List<BaseFreeModeRule> rules, List<IVoxelController> vControllers)
        {
            BlueprintDefinition bpDef = GetBlueprintDefinition(vControllers);
            GeneratedBlueprint gb = CheckBlueprintDefinition(rules, bpDef);
            return gb;
        }

        private BlueprintDefinition GetBlueprintDefinition(List<IVoxelController> vControllers)
        {
            List<VoxelDefinition> finalVDefinitions;
            Dictionary<string, int> finalPalette;
            int width;
            int height;
            int depth;
            // Counted but not used after extraction in this class.
            int innerVoxels;
            ExtractModelData(vControllers, out finalVDefinitions, out finalPalette, out width, out height, out depth, out innerVoxels);

            JSONNode jsonBpDef = GenerateJson(width, height, depth, finalPalette, finalVDefinitions);

            BlueprintDefinition newBpDef = new BlueprintDefinition(jsonBpDef);

            return newBpDef;
        }

        private void ExtractModelData(List<IVoxelController> vControllers, out List<VoxelDefinition> finalVDefinitions, out Dictionary<string, int> finalPalette, out int width, out int height, out int depth, out int innerVoxels)
        {
            finalVDefinitions = new List<VoxelDefinition>();
            finalPalette = new Dictionary<string, int>();
            // Bounds start at these fixed values, so a min only moves for coordinates below them
            // and a max only for coordinates above zero. For example, voxels at x 2 and x 5 give
            // minX 2 and maxX 5.
            int minX = 11;
            int minY = 15;
            int minZ = 11;
            int maxX = 0;
            int maxY = 0;
            int maxZ = 0;
            innerVoxels = 0;

            // Null and inactive controllers are skipped entirely, so they affect neither the
            // bounds, the palette nor innerVoxels.
            foreach (IVoxelController view in vControllers)
            {
                if (view != null && view.IsActiveAndEnabled)
                {
                    if (view.IsInnerVoxel())
                    {
                        innerVoxels++;
                    }

                    // The casts truncate toward zero, so a fractional coordinate maps to a whole
                    // cell.
                    int blockX = (int)view.Definition.Position.x;
                    int blockY = (int)view.Definition.Position.y;
                    int blockZ = (int)view.Definition.Position.z;

                    if (blockX < minX)
                    {
                        minX = blockX;
                    }
                    if (blockY < minY)
                    {
                        minY = blockY;
                    }
                    if (blockZ < minZ)
                    {
                        minZ = blockZ;
                    }
                    if (blockX > maxX)
                    {
                        maxX = blockX;
                    }
                    if (blockY > maxY)
                    {
                        maxY = blockY;
                    }
                    if (blockZ > maxZ)
                    {
                        maxZ = blockZ;
                    }

                    VoxelDefinition vDef = new FreeVoxelDefinition(blockX, blockY, blockZ, view.Definition.Color);
                    finalVDefinitions.Add(vDef);

                    // Palette values are 1-based: the first new color gets 1 and the second gets
                    // 2. GenerateJson subtracts 1 when it writes voxel colors.
                    if (!finalPalette.ContainsKey(vDef.Color))
                    {
                        finalPalette.Add(vDef.Color, finalPalette.Keys.Count + 1);
                    }
                }
            }

            // Extents are inclusive, so minX 2 and maxX 5 give a width of 4. With no active
            // voxels, the starting values produce negative sizes.
            width = maxX - minX + 1;
            height = maxY - minY + 1;
            depth = maxZ - minZ + 1;

            // Shifts every voxel so the minimum corner becomes 0,0,0; in the example, x 2 and x 5
            // become 0 and 3. Only the new FreeVoxelDefinition objects change, not the
            // controllers' definitions.
            foreach (VoxelDefinition vDef in finalVDefinitions)
            {
                vDef.Position = new Vector3(vDef.Position.x - minX, vDef.Position.y - minY, vDef.Position.z - minZ);
            }
        }

        private JSONNode GenerateJson(int width, int height, int depth, Dictionary<string, int> finalPalette, List<VoxelDefinition> finalVDefinitions)
        {
            JSONNode jsonBpDef = JSONNode.Parse("{}");
            jsonBpDef["version"].AsInt = 1;
            jsonBpDef["fixedRows"].AsInt = 0;

            JSONNode size = JSONNode.Parse("{}");
            // Axes are swapped on write: JSON y holds the z extent (depth) and JSON z holds the y
            // extent (height).
            size["x"].AsInt = width;
            size["y"].AsInt = depth;
            size["z"].AsInt = height;
            jsonBpDef.Add("size", size);

            JSONArray palette = new JSONArray();
            foreach (string hexC in finalPalette.Keys)
            {
                // A leading '#' is added only when the key lacks one, so "#aabbcc" and "aabbcc"
                // both become "#aabbcc".
                if (hexC.IndexOf("#") == 0)
                {
                    palette.Add(hexC);
                }
                else
                {
                    palette.Add("#" + hexC);
                }
            }
            jsonBpDef.Add("palette", palette);

            JSONArray voxels = new JSONArray();
            foreach (VoxelDefinition vDef in finalVDefinitions)
            {
                JSONNode voxelData = JSONNode.Parse("{}");
                // Written as x|z|y, matching the swapped axes used for size.
                voxelData["position"] = String.Format("{0}|{1}|{2}", vDef.Position.x, vDef.Position.z, vDef.Position.y);
                voxelData["color"].AsInt = finalPalette[vDef.Color] - 1; // The palette is zero indexed
                voxels.Add(voxelData);
            }
            jsonBpDef.Add("voxels", voxels);

            return jsonBpDef;
        }

        private GeneratedBlueprint CheckBlueprintDefinition(List<BaseFreeModeRule> rules, BlueprintDefinition bpDef)
        {
            FreeModeRuleError freeModeRuleError = BlueprintDefChecker.CheckBlueprint(rules, bpDef);
            if (freeModeRuleError != null)
            {
                // On an error, BpDef stays null, so Success() is false and the caller reads
                // ErrorId and ErrorMsg.
                return new GeneratedBlueprint { ErrorMsg = freeModeRuleError.ErrorMsg, ErrorId = freeModeRuleError.ErrorId };
            }

            return new GeneratedBlueprint { BpDef = bpDef };
        }
    }
}
