// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer and SpriteRenderer: material and sorting state, no drawing (engine stand-in; see README).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_SharedMaterials = new Material[0];
        [NonSerialized] Material[] m_Instances;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>
        /// This is always false here. Unity reports true while any camera sees the renderer.
        /// </summary>
        public bool isVisible => false;

        public Material sharedMaterial
        {
            get => m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null;
            set
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                else m_SharedMaterials = (Material[])m_SharedMaterials.Clone();
                m_SharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_SharedMaterials.Clone();
            set => m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material material
        {
            get
            {
                var materials = Instanced();
                return materials.Length > 0 ? materials[0] : null;
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get => (Material[])Instanced().Clone();
            set => sharedMaterials = value;
        }

        Material[] Instanced()
        {
            if (m_Instances != null && m_Instances == m_SharedMaterials) return m_Instances;
            var instances = new Material[m_SharedMaterials.Length];
            for (int i = 0; i < instances.Length; i++)
            {
                Material shared = m_SharedMaterials[i];
                if (shared == null) continue;
                if (m_Instances != null && Array.IndexOf(m_Instances, shared) >= 0) instances[i] = shared;
                else instances[i] = new Material(shared) { name = shared.name + " (Instance)" };
            }
            m_SharedMaterials = instances;
            m_Instances = instances;
            return instances;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
}
