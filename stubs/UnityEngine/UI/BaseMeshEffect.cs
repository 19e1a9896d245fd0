// Stand-in for Unity's UnityEngine.UI.BaseMeshEffect and IMeshModifier (engine stand-in; see README).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    /// <summary>
    /// Unlike Unity's BaseMeshEffect, enabling or disabling this stub never marks the graphic's
    /// vertices dirty.
    /// </summary>
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
