/*
 * Static entry point for loading assets: every call forwards to the one MobileAssetsManager
 * created with the class, and LoadAsync hands back Unity's ResourceRequest to poll or yield on.
 */
using UnityEngine;

namespace Garvotor.Utils.Assets
{
	public static class AssetsManager
	{
		private static readonly AssetsManagerBase manager = new MobileAssetsManager();

		public static Object Load(string path)
		{
			return manager.Load(path);
		}

		public static GameObject LoadPrefab(string path)
		{
			return manager.LoadPrefab(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			return manager.Load<T>(path);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return manager.LoadAll<T>(path);
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return manager.LoadAsync<T>(path);
		}
	}
}
