/*
 * Component that only stores a top and a bottom colour in public fields.
 */
using UnityEngine;

namespace Game.Map
{
	public class Colorfade : MonoBehaviour
	{
		public Color topColor;
		public Color bottomColor;
	}
}
