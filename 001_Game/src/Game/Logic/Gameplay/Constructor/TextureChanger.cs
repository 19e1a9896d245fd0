/*
 * Caches one material per key and assigns it to renderers as their shared material. Every renderer
 * tinted with the same key therefore shares one material, and a change to it shows on all of them.
 * Keys starting with "node_" copy nodeMaterial and the others copy voxelMaterial; when that
 * template is unset, a Standard-shader material is used instead.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class TextureChanger : MonoBehaviourSingleton<TextureChanger>
    {
        public const string PREFIX_NODE = "node_";

        public Material voxelMaterial;
        public Material nodeMaterial;

        private readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();

        public void TintTexture(Renderer renderer, string key)
        {
            // A null renderer or an empty key is ignored without creating a material.
            if (renderer == null || string.IsNullOrEmpty(key))
            {
                return;
            }
            renderer.sharedMaterial = GetMaterial(key);
        }

        /// <summary>
        /// Changes the shared material, so every renderer using this key fades together; an alpha
        /// of 128 gives about 0.5.
        /// </summary>
        public void ChangeAlphaToMaterial(string key, byte alpha)
        {
            Material material = GetMaterial(key);
            Color color = material.color;
            color.a = alpha / 255f;
            material.color = color;
        }

        public List<Material> GetVoxelsMaterials()
        {
            // Returns every cached material whose key does not start with "node_".
            return _materials.Where(pair => !pair.Key.StartsWith(PREFIX_NODE)).Select(pair => pair.Value).ToList();
        }

        private Material GetMaterial(string key)
        {
            Material material;
            // A destroyed cached material compares equal to null under Unity's Object equality, so
            // it is rebuilt rather than returned.
            if (_materials.TryGetValue(key, out material) && material != null)
            {
                return material;
            }
            bool isNode = key.StartsWith(PREFIX_NODE);
            // The color is the text from the first '#' onward, or otherwise the last six
            // characters; for example "node_FF8800" yields "FF8800", and a shorter key is used
            // whole.
            string color = key.Contains("#") ? key.Substring(key.IndexOf('#')) : key.Substring(Mathf.Max(0, key.Length - 6));
            Material source = isNode ? nodeMaterial : voxelMaterial;
            material = source != null ? new Material(source) : new Material(Shader.Find("Standard"));
            material.name = key;
            material.color = ColorUtils.HexToColor(color);
            _materials[key] = material;
            return material;
        }
    }
}
