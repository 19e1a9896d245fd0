/*
 * Describes one blueprint voxel: a grid position, a color string and a list of flags. It is built
 * either from JSON with a palette or directly by subclasses, and it counts as optional when its
 * flags contain "optional".
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Game.GameData
{
    public class VoxelDefinition
    {
        public const string OPTIONAL_FLAG = "optional";

        protected VoxelDefinition(Vector3 position, string color)
        {
            Position = position;
            Color = color;
            Flags = new List<string>();
        }

        public VoxelDefinition(JSONNode voxelData, string[] palette)
        {
            string[] coords = voxelData["position"].Value.Split('|');
            // The second and third parts swap places, so "1|2|3" becomes (1, 3, 2), with y taken
            // from the third part.
            Position = new Vector3(int.Parse(coords[0]), int.Parse(coords[2]), int.Parse(coords[1]));
            // The JSON color is an index into the palette, not a color value.
            Color = palette[voxelData["color"].AsInt];
            Flags = new List<string>();
            var flags = voxelData["flags"].AsArray;
            // A missing flags array leaves Flags empty.
            if (flags != null)
            {
                foreach (JSONNode flag in flags)
                {
                    Flags.Add(flag.Value);
                }
            }
        }

        public Vector3 Position { get; set; }
        public string Color { get; private set; }
        public List<string> Flags { get; private set; }

        public bool IsOptional()
        {
            return Flags.Contains(OPTIONAL_FLAG);
        }
    }
}
