/*
 * Starts a named state on the first Animator in the target's hierarchy, either with a cross-fade
 * or an immediate Play. Unless waitForCompletion is false, it keeps yielding until that state has
 * run to its end. With no Animator it logs an error and returns at once.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class PlayUnityAnimationSubTask : AbstractSubTask
	{
		public PlayUnityAnimationSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return false;
		}


		public override IEnumerator Update()
		{
			object target = GetParameterValue<object>("target");
			string animationName = GetParameterValue<string>("animationName");
			bool waitForCompletion = TryGetParameterValue<bool>("waitForCompletion", true);
			float? blendingTime = TryGetParameterValue<float?>("blendingTime", null);

			GameObject targetGO = null;
			if (target != null)
			{
				if (target is GameObject)
				{
					targetGO = target as GameObject;
				}
				else if (target is Component)
				{
					targetGO = (target as Component).gameObject;
				}
				else if (target is Transform)
				{
					targetGO = ((Transform) target).gameObject;
				}

				if (targetGO != null )
				{
					Animator animator = targetGO.GetComponentInChildren<Animator>();

					if (animator != null)
					{
						var currState = animator.GetCurrentAnimatorStateInfo(0); //in Layer 0
                        
						// Without a positive blend time, or when the current state has zero
						// length, the new state is entered immediately.
						if (blendingTime.HasValue && blendingTime.Value > 0f && currState.length > 0f)
						{						
							// CrossFade takes a duration normalised to the current state's length,
							// so seconds are converted here: 0.5 s against a 2 s current state
							// becomes 0.25.
							blendingTime /= currState.length;
							animator.CrossFade(animationName, blendingTime.Value);
						}
                        else
						{
							animator.Play(animationName);
						}

						// HasState guards the wait, because a name missing from layer 0 would
						// never match IsName and the first loop would never end.
						if (waitForCompletion && animator.HasState(0, Animator.StringToHash(animationName)))
						{
							//esperar que cambien el GetCurrentAnimatorStateInfo(0) y cuando
							//terminar de ejecutarse la animacion, deje de ser el estado que buscamos
							while (!animator.GetCurrentAnimatorStateInfo(0).IsName(animationName)) 
							{
								yield return null;
							}

							// normalizedTime reaches 1 at the end of one pass, so a looping state
							// ends the wait after its first cycle. Leaving the state earlier also
							// ends the wait.
							while (animator.GetCurrentAnimatorStateInfo(0).IsName(animationName) && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
							{
								yield return null;
							}
						}
					}
					else 
					{
						Debug.LogError("No animator in target");
					}
				}
			}
		}
	}
}
