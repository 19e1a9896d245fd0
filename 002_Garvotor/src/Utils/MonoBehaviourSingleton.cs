/*
 * Gives each MonoBehaviour type one shared instance. Instance returns the cached one, or else
 * finds one in the scene, or else creates a persistent GameObject for it, and runs Initialize once
 * per instance. Awake registers the first instance and destroys the GameObject of any later
 * duplicate; IsAvailable checks without creating anything.
 */
using UnityEngine;

namespace Garvotor.Utils
{
	public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;
		private bool initialized;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
					{
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
						DontDestroyOnLoad(instance.gameObject);
					}
				}
				(instance as MonoBehaviourSingleton<T>).InitializeOnce();
				return instance;
			}
		}

		public static bool IsAvailable()
		{
			return instance != null || FindObjectOfType<T>() != null;
		}

		protected virtual void Awake()
		{
			if (instance == null)
			{
				instance = this as T;
				InitializeOnce();
			}
			else if (instance != this)
			{
				Destroy(gameObject);
			}
		}

		protected virtual void Initialize()
		{
		}

		private void InitializeOnce()
		{
			if (initialized) return;
			initialized = true;
			Initialize();
		}
	}
}
