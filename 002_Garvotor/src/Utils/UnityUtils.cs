/*
 * Static helpers for parenting without keeping world position, setting a layer on a whole
 * hierarchy and destroying all children.
 */
using UnityEngine;

public static class UnityUtils
{
	public static void AttachToParent(Transform child, Transform parent)
	{
		child.SetParent(parent, false);
	}

	public static void AttachToParent(GameObject child, Transform parent)
	{
		AttachToParent(child.transform, parent);
	}

	public static void SetLayerRecursively(GameObject go, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		// A name Unity doesn't know may still be a number, e.g. "8" sets layer 8; anything else is
		// logged and nothing changes.
		if (layer < 0 && !int.TryParse(layerName, out layer))
		{
			Debug.LogErrorFormat("UnityUtils: unknown layer {0}", layerName);
			return;
		}
		SetLayerRecursively(go, layer);
	}

	private static void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	public static void DestroyChildren(Transform parent)
	{
		foreach (Transform child in parent)
		{
			Object.Destroy(child.gameObject);
		}
	}
}
