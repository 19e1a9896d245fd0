/*
 * Defines the asset-loading API: the synchronous loads forward to abstract hooks that a subclass
 * implements, and the protected helpers wrap Resources for those hooks.
 */
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Garvotor.Utils.Assets
{
	public abstract class AssetsManagerBase
	{
		protected abstract T LoadAsset<T>(string path) where T : Object;
		protected abstract T[] LoadAllAssets<T>(string path) where T : Object;

		public abstract ResourceRequest LoadAsync<T>(string path) where T : Object;

		public Object Load(string path)
		{
			return Load<Object>(path);
		}

		public GameObject LoadPrefab(string path)
		{
			// The extension is added here, so the subclass hook must cope with paths ending in
			// ".prefab".
			return Load<GameObject>(path + ".prefab");
		}

		public T Load<T>(string path) where T : Object
		{
			T loadedObject = LoadAsset<T>(path);
			return loadedObject;
		}

		public T[] LoadAll<T>(string path) where T : Object
		{
			T[] loadedObjects = LoadAllAssets<T>(path);
			return loadedObjects;
		}

		protected T LoadFromResources<T>(string path) where T : Object
		{
			return Resources.Load<T>(path);
		}

		protected T[] LoadAllFromResources<T>(string path) where T : Object
		{
			return Resources.LoadAll<T>(path);
		}

		protected ResourceRequest LoadFromResourcesAsync<T>(string path) where T : Object
		{
			string extension = Path.GetExtension(path);
			// Resources paths exclude file extensions, so "UI/Popup.prefab" becomes "UI/Popup",
			// and a path with no extension is unchanged because GetExtension returns an empty
			// string.
			string pathWithoutExtension = path.Substring(0, path.Length - extension.Length);
			return Resources.LoadAsync<T>(pathWithoutExtension);
		}
	}
}
