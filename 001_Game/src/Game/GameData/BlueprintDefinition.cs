/*
 * Describes a voxel blueprint: its dimensions, colour palette, voxel list and optional preloaded
 * correct and incorrect voxel positions. It can be built from sizes or parsed from a JSON node,
 * and ToJson writes the same layout back. The JSON axes differ from the in-memory ones: JSON y is
 * Depth and JSON z is Height. Position strings "a|b|c" swap their last two parts, so parsing and
 * writing mirror each other.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Game.GameData {
    public class BlueprintDefinition {
        public string Id;
        public int Version;

        public BlueprintDefinition(int width, int height, int depth, string[] palette = null,
            VoxelDefinition[] voxelsDef = null) {
            // Built this way, Id stays null, Version stays 0, and PaletteStock and both preloaded
            // lists stay null.
            FixedRows = 0;
            Width = width;
            Height = height;
            Depth = depth;
            Palette = palette;
            VoxelsDef = voxelsDef;
        }

        public BlueprintDefinition(JSONNode bpData) {
            Width = bpData["size"]["x"].AsInt;
            Depth = bpData["size"]["y"].AsInt;
            Height = bpData["size"]["z"].AsInt;
            Id = bpData["id"];
            DisplayName = bpData["displayName"];
            DisplayDescription = bpData["displayDescription"];
            Version = bpData["version"].AsInt;
            FixedRows = bpData["fixedRows"].AsInt;
            var palette = bpData["palette"].AsArray;
            Palette = new string[palette.Count];
            // PaletteStock counts the voxels of each palette colour; Add throws if the palette
            // lists a colour twice.
            PaletteStock = new Dictionary<string, int>();
            for (int i = 0; i < palette.Count; i++) {
                Palette[i] = palette[i].Value;
                PaletteStock.Add(Palette[i], 0);
            }

            var voxels = bpData["voxels"].AsArray;
            VoxelsDef = new VoxelDefinition[voxels.Count];
            for (int i = 0; i < voxels.Count; i++) {
                VoxelsDef[i] = new VoxelDefinition(voxels[i], Palette);
                // The voxel's Color must be a palette entry, or the indexer throws; e.g. two
                // voxels of one colour leave its count at 2.
                PaletteStock[VoxelsDef[i].Color]++;
            }

            var initialSetup = bpData["initialSetup"];
            // Without an initialSetup node, both preloaded lists stay null.
            if (initialSetup != null) {
                PreloadedCorrectVoxels = LoadPreloadedVoxels(initialSetup["correctVoxels"].AsArray);
                PreloadedFakeIncorrectVoxels = LoadPreloadedVoxels(initialSetup["incorrectVoxels"].AsArray);
            }
        }

        public string DisplayName { get; set; }
        public string DisplayDescription { get; private set; }
        public int FixedRows { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int Depth { get; private set; }
        public string[] Palette { get; private set; }
        public VoxelDefinition[] VoxelsDef { get; private set; }
        public Dictionary<string, int> PaletteStock { get; private set; }
        public Vector3[] PreloadedCorrectVoxels { get; private set; }
        public Vector3[] PreloadedFakeIncorrectVoxels { get; private set; }

        /// <summary>
        /// Zero-sized definition with empty palette and voxel arrays.
        /// </summary>
        public static BlueprintDefinition CreateEmpty() {
            return new BlueprintDefinition(0, 0, 0, new string[0], new VoxelDefinition[] { });
        }

        private Vector3[] LoadPreloadedVoxels(JSONArray voxels) {
            // A missing array yields null rather than an empty array.
            if (voxels == null) {
                return null;
            }

            Vector3[] voxelDefs = new Vector3[voxels.Count];

            int index = 0;

            foreach (JSONNode voxel in voxels) {
                // Each entry is "x|y|z" in JSON axes; int.Parse throws on any part that is not an
                // integer.
                String[] voxelCoords = voxel.Value.Split('|');

                // JSON y becomes Vector3 z and JSON z becomes Vector3 y; e.g. "1|2|3" gives (1, 3,
                // 2).
                voxelDefs[index] = new Vector3(int.Parse(voxelCoords[0]), int.Parse(voxelCoords[2]),
                    int.Parse(voxelCoords[1]));
                index++;
            }

            return voxelDefs;
        }

        public JSONClass ToJson() {
            JSONClass json = new JSONClass();
            json["id"] = Id;
            json["displayName"] = DisplayName;
            // The description key is written only when it is non-empty, while displayName is
            // always written.
            if (!string.IsNullOrEmpty(DisplayDescription)) {
                json["displayDescription"] = DisplayDescription;
            }

            json["version"].AsInt = Version;
            json["fixedRows"].AsInt = FixedRows;

            JSONClass size = new JSONClass();
            // Mirrors the parser: Depth goes to y and Height to z.
            size["x"].AsInt = Width;
            size["y"].AsInt = Depth;
            size["z"].AsInt = Height;
            json.Add("size", size);

            JSONArray paletteArray = new JSONArray();
            foreach (string c in Palette) {
                paletteArray.Add(c);
            }

            json.Add("palette", paletteArray);

            JSONArray voxels = new JSONArray();
            foreach (VoxelDefinition voxelDef in VoxelsDef) {
                JSONClass voxelJson = new JSONClass();
                voxelJson["position"] =
                        string.Format("{0}|{1}|{2}", voxelDef.Position.x, voxelDef.Position.z, voxelDef.Position.y);
                // The colour is stored as its palette index, which is -1 for a colour that is not
                // in Palette.
                voxelJson["color"].AsInt = Array.IndexOf(Palette, voxelDef.Color);
                AddFlagsIfNeeded(voxelDef, voxelJson);
                voxels.Add(voxelJson);
            }

            json.Add("voxels", voxels);

            JSONClass initialStateJson = new JSONClass();

            // Null or empty preloaded lists are skipped.
            if (PreloadedCorrectVoxels != null && PreloadedCorrectVoxels.Length > 0) {
                JSONArray correctVoxels = new JSONArray();
                foreach (var v in PreloadedCorrectVoxels) {
                    correctVoxels.Add(string.Format("{0}|{1}|{2}", v.x, v.z, v.y));
                }

                initialStateJson["correctVoxels"] = correctVoxels;
            }

            if (PreloadedFakeIncorrectVoxels != null && PreloadedFakeIncorrectVoxels.Length > 0) {
                JSONArray incorrectVoxels = new JSONArray();
                foreach (var v in PreloadedFakeIncorrectVoxels) {
                    incorrectVoxels.Add(string.Format("{0}|{1}|{2}", v.x, v.z, v.y));
                }

                initialStateJson["incorrectVoxels"] = incorrectVoxels;
            }

            // initialSetup is added only if at least one list was written.
            if (initialStateJson.Count > 0) {
                json.Add("initialSetup", initialStateJson);
            }

            return json;
        }

        private static void AddFlagsIfNeeded(VoxelDefinition voxelDef, JSONClass voxelJson) {
            // The flags key appears only for voxels that have flags.
            if (voxelDef.Flags.Count > 0) {
                JSONArray flags = new JSONArray();
                foreach (string flag in voxelDef.Flags) {
                    flags.Add(flag);
                }

                voxelJson["flags"] = flags;
            }
        }
    }
}
