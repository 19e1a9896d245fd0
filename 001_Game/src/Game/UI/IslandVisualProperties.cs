/*
 * Holds per-island display settings, a title text colour and a gradient, that are serialized so
 * they can be edited as an array. A static lookup picks an entry by island id.
 */
using System;
using UnityEngine;

namespace Game.UI
{
	[Serializable]
	public class IslandVisualProperties
	{
		public string IslandId;
		public Color TittleTextColor;
		public Gradient Gradient;

		/// <summary>
		/// Linear search by exact id. An unknown id logs an error and falls back to the first
		/// entry, which throws on an empty array.
		/// </summary>
		public static IslandVisualProperties FindPropertyById(IslandVisualProperties[] propertiesList, string islandId)
		{
			foreach (var prop in propertiesList)
			{
				if (prop.IslandId == islandId)
					return prop;
			}

			Debug.LogError("Missing island color definition for " + islandId);
			return propertiesList[0];
		}
	}
}
