/*
 * Implements the loading hooks with Resources, stripping any file extension before each load and
 * logging an error when a single asset is missing.
 */
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Garvotor.Utils.Assets
{
	public class MobileAssetsManager : AssetsManagerBase
	{
		#region API
		public MobileAssetsManager()
		{
		}

		public override ResourceRequest LoadAsync<T>(string path)
		{
			return LoadFromResourcesAsync<T>(path);
		}

		protected override T LoadAsset<T>(string path)
		{
			T loadedObject;
			string extension = Path.GetExtension(path);
			string pathWithoutExtension = path.Substring(0, path.Length - extension.Length);
			loadedObject = LoadFromResources<T>(pathWithoutExtension);

			// A missing asset is logged and still returned as null, so callers must check the
			// result themselves.
			if(loadedObject == null)
			{
				Debug.LogErrorFormat("TestWarning - Asset not found: {0}", path);
			}

			return loadedObject;
		}

		protected override T[] LoadAllAssets<T>(string path)
		{
			T[] loadedObjects;
			// Same extension stripping as LoadAsset, so a folder path with no dot passes through
			// unchanged.
			string extension = Path.GetExtension(path);
			string pathWithoutExtension = path.Substring(0, path.Length - extension.Length);
			loadedObjects = LoadAllFromResources<T>(pathWithoutExtension);

			if(loadedObjects==null)
			{
				Debug.LogErrorFormat("TestWarning - Asset not found: {0}", path);
			}

			return loadedObjects;
		}
		#endregion
	}
}
