/*
 * Scores how hard a voxel model is to build and maps the score to a difficulty label. The score
 * has two parts added together. The color part sums, over every pair of palette colors, their
 * similarity times the product of their voxel counts. The position part gives each voxel a base
 * cost, reduced for neighbours beside it and below it. Both public overloads pass 0 fixed rows, so
 * every voxel with z of at least 0 counts.
 */
using Game.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.GameData.BlueprintGenerator
{
    public class BlueprintDifficultyCalculator
    {
        public static string GetDifficulty(List<VoxelDefinition> voxels, IEnumerable<Color> palette)
        {
            // Unity's ToHtmlStringRGB gives hex digits with no leading '#', and the string path
            // then handles them like any palette string.
            float difficultyNumber = GetDifficultyNumber(voxels, palette.Select(ColorUtility.ToHtmlStringRGB), 0);
            return NumberToDifficulty(difficultyNumber);
        }

        public static string GetDifficulty(List<VoxelDefinition> voxels, IEnumerable<string> palette)
        {
            float difficultyNumber = GetDifficultyNumber(voxels, palette, 0);
            return NumberToDifficulty(difficultyNumber);
        }

        private static float GetDifficultyNumber(List<VoxelDefinition> voxels, IEnumerable<string> palette, int fixedRows)
        {
            // This is a lazy filter, enumerated again by each pass, including both loops in
            // GetModelPositionLevel.
            var visibleVoxels = voxels.Where(vd => vd.Position.z >= fixedRows);
            return GetModelColorLevel(palette.ToList(), visibleVoxels) + GetModelPositionLevel(visibleVoxels);
        }

        private static float GetModelColorLevel(List<string> pallete, IEnumerable<VoxelDefinition> voxels)
        {
            float colorLevel = 0;
            // Keys are palette entries normalized by FormatColorString. Duplicates after
            // normalization throw, and each voxel's Color must equal one of these keys or the
            // indexer below throws.
            Dictionary<string, int> voxelsPerColor = pallete.ToDictionary(ColorUtils.FormatColorString, c => 0);

            foreach (VoxelDefinition vox in voxels)
            {
                voxelsPerColor[vox.Color] = voxelsPerColor[vox.Color] + 1;
            }

            for (int i = 0; i < pallete.Count; i++)
            {
                string leftColor = pallete[i];
                Color voxelColorLeft = ColorUtils.HexToColor(leftColor);

                // Each unordered pair is visited once, and a color is never paired with itself.
                for (int j = i + 1; j < pallete.Count; j++)
                {
                    string rightColor = pallete[j];
                    Color voxelColorRight = ColorUtils.HexToColor(rightColor);

                    float similarity = ColorUtils.CalculateSimilarityNumber(voxelColorLeft, voxelColorRight);

                    // Example: two colors with 10 and 20 voxels and a similarity of 0.5 add 0.5 ×
                    // 200 = 100.
                    int voxelsProduct = voxelsPerColor[ColorUtils.FormatColorString(leftColor)] * voxelsPerColor[ColorUtils.FormatColorString(rightColor)];

                    colorLevel += similarity * voxelsProduct;
                    
                }
            }
            return colorLevel;
        }

        private static float GetModelPositionLevel(IEnumerable<VoxelDefinition> voxels)
        {
            var maxLevel = 600;
            var totalLevel = 0f;
            foreach (var vox in voxels)
            {
                // Each voxel starts at 600. A side neighbour (one step in x or z, other
                // coordinates equal) subtracts 75, and a voxel one lower in y subtracts 300. A
                // voxel resting on another with two side neighbours scores 600 − 300 − 150 = 150.
                var level = maxLevel;
                foreach (var other in voxels)
                {
                    if (Math.Abs((int) vox.Position.x - (int) other.Position.x) == 1
                        && (int) vox.Position.z == (int) other.Position.z
                        && (int) vox.Position.y == (int) other.Position.y
                        || Math.Abs((int) vox.Position.z - (int) other.Position.z) == 1
                        && (int) vox.Position.x == (int) other.Position.x
                        && (int) vox.Position.y == (int) other.Position.y)
                    {
                        level -= maxLevel/2/4;
                        // Skips only the vertical test, which a side neighbour could not pass
                        // anyway because its y is equal.
                        continue;
                    }

                    if (((int) vox.Position.y - (int) other.Position.y == 1)
                        && ((int) vox.Position.x == (int) other.Position.x)
                        && ((int) vox.Position.z == (int) other.Position.z))
                    {
                        level -= (maxLevel/2);
                    }
                }
                totalLevel += level;
            }

            return totalLevel;
        }

        private static string NumberToDifficulty(float difficultyNumber)
        {
            // Thresholds are exclusive upper bounds: 19999 is Very Easy, 20000 is Easy, and 500000
            // or more is Very Hard.
            if (difficultyNumber < 20000)
            {
                return "Very Easy";
            }

            if (difficultyNumber < 50000)
            {
                return "Easy";
            }

            if (difficultyNumber < 150000)
            {
                return "Medium";
            }

            if (difficultyNumber < 500000)
            {
                return "Hard";
            }

            return "Very Hard";
        }
    }
}
