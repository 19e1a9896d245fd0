/*
 * Blends the "_Color" of each listed material from its current color to a target color over
 * duration. With pingPong it blends back again over durationOut, and reverse swaps the direction
 * of both legs. Each material's starting color is captured once, before the first frame, and
 * reused for both legs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks.Effects
{
	public class TweenMaterialsSubTask : AbstractSubTask 
	{
		public TweenMaterialsSubTask( Dictionary<string, ITaskParameter> parameters ) : base(parameters) {}
	
		public override bool AtOnce() { return false;}

		public override IEnumerator Update()
		{
			float elapsedTime = 0;
			// Keyed by material, so a material listed twice is stored once, with the color read at
			// the start.
			Dictionary<Material, Color> materials = new Dictionary<Material, Color>();
			List<Material> materialsList = GetParameterValue<List<Material>>("materialsList");
			Color toColor = GetParameterValue<Color>("to");
			float duration = TryGetParameterValue<float>("duration", 1);
			float durationOut = TryGetParameterValue<float>("durationOut", duration);
			bool pingPong = TryGetParameterValue<bool>("pingPong", false);
			bool reverse = TryGetParameterValue<bool>("reverse", false);

			foreach(var mat in materialsList)
			{
				var materialOriginalColor = mat.GetColor("_Color");
				materials[mat] = materialOriginalColor;
			}

			// A duration of 0 skips this leg entirely.
			while( elapsedTime < duration)	
			{
				float ratio = elapsedTime / duration;
				foreach( KeyValuePair<Material, Color> entry in materials )
				{
					Color originalColor = entry.Value;

					if (!reverse)
					{
						TweenMaterial(entry.Key, originalColor, toColor, ratio);
					}
					else
					{
						TweenMaterial(entry.Key, toColor, originalColor, ratio);
					}
				}
				elapsedTime += Time.deltaTime;
				yield return null;
			}

			if( pingPong )
			{
				elapsedTime = 0;
				while( elapsedTime < durationOut )	
				{
					float ratio = elapsedTime / durationOut;
			

					foreach( KeyValuePair<Material, Color> entry in materials )
					{
						Color originalColor = entry.Value;
						if (!reverse)
						{
							TweenMaterial(entry.Key, toColor, originalColor, ratio);
						}
						else
						{
							TweenMaterial(entry.Key, originalColor, toColor, ratio);
						}
					}
					elapsedTime += Time.deltaTime;
					yield return null;
				}
			}
		}

		/// <summary>
		/// Blends each channel with SmoothStep, which clamps the ratio to 0..1 and eases both ends.
		/// For example, a channel going from 0 to 1 is 0.15625 at ratio 0.25 and 0.5 at ratio 0.5.
		/// </summary>
		private void TweenMaterial(Material mat, Color from, Color target, float ratio )
		{
			Color tweenedColor = target;

			tweenedColor.r = Mathf.SmoothStep( from.r, target.r, ratio);
			tweenedColor.g = Mathf.SmoothStep( from.g, target.g, ratio);
			tweenedColor.b = Mathf.SmoothStep( from.b, target.b, ratio);
			tweenedColor.a = Mathf.SmoothStep( from.a, target.a, ratio);
			
			mat.SetColor("_Color", tweenedColor);
		}
	}
}
