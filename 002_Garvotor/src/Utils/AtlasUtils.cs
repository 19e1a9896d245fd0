/*
 * Finds a sprite by name among all sprites loaded from a Resources path. A cached atlas is reused
 * even when cache is false, and a missing sprite logs an error and yields null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AtlasUtils
{
	private static readonly Dictionary<string, Sprite[]> cachedAtlases = new Dictionary<string, Sprite[]>();

	public static Sprite GetSprite(string atlasPath, string spriteName, bool cache)
	{
		Sprite[] sprites;
		if (!cachedAtlases.TryGetValue(atlasPath, out sprites))
		{
			sprites = Resources.LoadAll<Sprite>(atlasPath);
			if (cache)
				cachedAtlases[atlasPath] = sprites;
		}
		Sprite sprite = sprites.FirstOrDefault(s => s.name == spriteName);
		if (sprite == null)
			Debug.LogErrorFormat("AtlasUtils: no sprite {0} in {1}", spriteName, atlasPath);
		return sprite;
	}
}
