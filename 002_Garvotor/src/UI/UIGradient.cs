/*
 * A mesh effect that tints a UI graphic's vertices by a gradient along its height. ModifyMesh
 * finds the lowest and highest vertex y, maps each vertex's y to 0..1 and multiplies its colour by
 * the gradient there; setting EffectGradient marks the graphic's vertices dirty so the mesh is
 * rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.UI
{
	public class UIGradient : BaseMeshEffect
	{
		[SerializeField]
		private Gradient effectGradient = new Gradient();

		public Gradient EffectGradient
		{
			get { return effectGradient; }
			set
			{
				effectGradient = value;
				Graphic graphic = GetComponent<Graphic>();
				if (graphic != null)
				{
					graphic.SetVerticesDirty();
				}
			}
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!enabled || vh.currentVertCount == 0) return;
			UIVertex vertex = new UIVertex();
			float bottom = float.MaxValue;
			float top = float.MinValue;
			for (int i = 0; i < vh.currentVertCount; i++)
			{
				vh.PopulateUIVertex(ref vertex, i);
				bottom = Mathf.Min(bottom, vertex.position.y);
				top = Mathf.Max(top, vertex.position.y);
			}
			float height = top - bottom;
			for (int i = 0; i < vh.currentVertCount; i++)
			{
				vh.PopulateUIVertex(ref vertex, i);
				// A flat mesh of height 0 samples the gradient's start for every vertex.
				float time = height > 0f ? (vertex.position.y - bottom) / height : 0f;
				vertex.color = (Color)vertex.color * effectGradient.Evaluate(time);
				vh.SetUIVertex(vertex, i);
			}
		}
	}
}
