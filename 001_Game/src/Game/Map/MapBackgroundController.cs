/*
 * Tints a two-colour gradient background to match the camera's height on the map. On Start it
 * gathers every object tagged Colorfade, sorts them with PosYComparer, and applies the colours of
 * the first one in that order that lies above the camera. The bottom colour is written to the
 * background material's _Color property and the top colour to _Color2.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Map
{
	public class MapBackgroundController : MonoBehaviour
	{
		private const float MIN_SPEED = 0.05f;
		private const float MAX_SPEED = 0.65f;
		
		public Camera Cam;
		public SpriteRenderer Background;

		private GameObject[] colours;
		private PosYComparer posYComparer = null;
		private Material gradientProxy;

		private IEnumerator coroutine;
		private Colorfade prevMap = null;

		private IslandMapController _mapController;

		private void Start()
		{
			posYComparer = new PosYComparer();
			PrepareGradientProxy();
			FindAllFadeColours();
			CalculateBackgroundColour(true);
		}

		public void Init(IslandMapController mapController)
		{
			_mapController = mapController;
		}

		private void PrepareGradientProxy()
		{
			gradientProxy = Background.material;
		}
		
		/// <summary>
		/// Walks the sorted list and skips objects at or below the camera's y; the first one above
		/// it supplies the colours. If that is the same Colorfade as the previous one, nothing
		/// changes. With isInit set, a lerp of 1 applies the target colours outright.
		/// </summary>
		private void CalculateBackgroundColour(bool isInit)
		{
			var camYpos = Cam.transform.position.y;

			foreach (var g in colours)
			{
				if (camYpos >= g.transform.position.y)
				{
					continue;
				}
				
				var map = g.GetComponent<Colorfade>();
				if (map == prevMap)
				{
					break;
				}

				prevMap = map;
				if (isInit)
				{
					SetBackgroundColour(map.bottomColor, map.topColor, 1f);
				}
				else
				{
					StartCoroutineIfNeeded(map);
				}

				break;
			}
		}

		private void StartCoroutineIfNeeded(Colorfade currentMap)
		{
			StopAllCoroutines();
 
			coroutine = BackgroundColourLerping(currentMap.bottomColor, currentMap.topColor, MAX_SPEED);
 
			StartCoroutine(coroutine);
		}
 
		private IEnumerator BackgroundColourLerping(Color bottomColor, Color topColor, float speed)
		{
			var lerp = 0f;
			while (lerp <= 1f)
			{
				SetBackgroundColour(bottomColor, topColor, lerp);

				lerp += Time.unscaledDeltaTime * speed;

				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Blends from the material's current colours rather than a fixed start, so a lerp of 1
		/// lands exactly on the targets.
		/// </summary>
		private void SetBackgroundColour(Color bottomEnd, Color topEnd, float lerp)
		{
			var currentBottom = gradientProxy.GetColor("_Color");
			var currentTop = gradientProxy.GetColor("_Color2");
				 
			LerpColour(currentBottom, bottomEnd, currentTop, topEnd, lerp);
		}
		
		private void LerpColour(Color bottomStart, Color bottomEnd, Color topStart, Color topEnd, float lerp)
		{
			var newBottom = Color.Lerp(bottomStart, bottomEnd, lerp);
			var newTop = Color.Lerp(topStart, topEnd, lerp);
			
			gradientProxy.SetColor("_Color", newBottom);
			gradientProxy.SetColor("_Color2", newTop);
		}
		
		private void FindAllFadeColours()
		{
			colours = GameObject.FindGameObjectsWithTag("Colorfade");

			if (posYComparer == null)
			{
				posYComparer = new PosYComparer();
			}
	
			Array.Sort(colours, posYComparer);
		}
	}
}
