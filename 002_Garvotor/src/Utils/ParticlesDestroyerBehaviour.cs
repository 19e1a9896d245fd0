/*
 * Waits in a coroutine, one frame at a time, until the particle system stops, its object or system
 * is destroyed, or a positive timeout passes. It then destroys or deactivates the object, unless
 * the object is already gone.
 */
using System.Collections;
using UnityEngine;

namespace Garvotor.Utils
{
	public class ParticlesDestroyerBehaviour : MonoBehaviourSingleton<ParticlesDestroyerBehaviour>
	{
		public void DestroyOnDead(GameObject go, ParticleSystem particles, bool destroy, float timeout)
		{
			StartCoroutine(WaitForDeath(go, particles, destroy, timeout));
		}

		private IEnumerator WaitForDeath(GameObject go, ParticleSystem particles, bool destroy, float timeout)
		{
			float start = Time.time;
			while (go != null && particles != null && particles.IsAlive() && (timeout <= 0f || Time.time - start < timeout))
			{
				yield return null;
			}
			if (go == null) yield break;
			if (destroy)
			{
				Destroy(go);
			}
			else
			{
				go.SetActive(false);
			}
		}
	}
}
