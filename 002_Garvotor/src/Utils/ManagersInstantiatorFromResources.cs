/*
 * On Awake, adds under this object an instance of each prefab in the Resources path whose name no
 * active scene object already has, and can keep itself across scene loads.
 */
using UnityEngine;

namespace Garvotor.Utils
{
	public class ManagersInstantiatorFromResources : MonoBehaviour
	{
		public bool DontDestroy;
		public string ResourcesPath = string.Empty;

		public ManagersInstantiatorFromResources()
		{
		}

		public void Awake()
		{
			if (DontDestroy)
			{
				DontDestroyOnLoad(gameObject);
			}
			// With an identity transform, children placed at the world origin also sit at local
			// zero.
			transform.position = Vector3.zero;
			transform.rotation = Quaternion.identity;
			transform.localScale = Vector3.one;

			GameObject[] gameObjects = Resources.LoadAll<GameObject>(ResourcesPath);

			foreach (GameObject prefab in gameObjects)
			{
				// The name check skips managers already present, such as ones kept from an earlier
				// scene.
				if (!GameObject.Find(prefab.name))
				{
					GameObject instance = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
					instance.transform.SetParent(transform);
					// Dropping the "(Clone)" suffix lets later name checks find this instance.
					instance.name = prefab.name;
				}
			}
		}
	}
}
