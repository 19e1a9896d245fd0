/*
 * Hands a ParticleSystem and its owning GameObject to the shared ParticlesDestroyerBehaviour
 * singleton through DestroyOnDead, passing the timeout parameter along. The subtask itself
 * finishes after a single yield.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using Garvotor.Utils;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class DestroyParticlesOnDead : AbstractSubTask
	{
		public DestroyParticlesOnDead (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return false;
		}


		public override IEnumerator Update()
		{
			object source = GetParameterValue<object>("source");
			float timeout = GetParameterValue<float>("timeout");

			if (source != null)
			{
				ParticleSystem particleSystem = null;
				GameObject go = null;
				// A Component source searches its own GameObject and that object's children, so a
				// ParticleSystem passed directly is found the same way.
				if (source is Component)
				{
					particleSystem = (source as Component).GetComponentInChildren<ParticleSystem>();
					go = (source as Component).gameObject;
				}
				else if (source is GameObject)
				{
					particleSystem = (source as GameObject).GetComponentInChildren<ParticleSystem>();
					go = (GameObject) source;
				}
				else if (source is ParticleSystem)
				{
					particleSystem = source as ParticleSystem;
					go = ((ParticleSystem) source).gameObject;
				}
				
				// If no particle system is found, or the source is of another type, nothing is
				// scheduled.
				if (particleSystem != null)
				{
					MonoBehaviourSingleton<ParticlesDestroyerBehaviour>.Instance.DestroyOnDead(go, particleSystem, true, timeout);
				}
			}

			yield return null;
		}
	}
}
