/*
 * Instantiates either an existing Transform or a prefab loaded by name, after an optional delay,
 * then parents it, schedules its destruction and publishes it. Update reads every parameter before
 * the delay starts, then waits frame by frame and picks the source: an original Transform if one
 * is given, otherwise a prefab loaded through AssetsManager. GetPrefabName is virtual, so a
 * subclass can override where the name comes from. GetInitialDelay chooses between a random range
 * and a fixed delay.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using System;
using Garvotor.Utils.Assets;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class CreateDelayedPrefabSubTask : AbstractSubTask
	{
		public CreateDelayedPrefabSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return false;
		}


        /// <summary>
        /// Overwritten on each Update run.
        /// </summary>
        private float initialDelay;
        
		public override IEnumerator Update()
		{
			string prefabName = GetPrefabName();
            Transform original = TryGetParameterValue<Transform>("original", null);
            object root = TryGetParameterValue<object>("root", null);
            // Nullable so that a missing destroyTime means no timed destruction, while a value of
            // 0 still schedules one.
            float? destroyTime = null;
            if (HasParameterValue("destroyTime"))
            {
                destroyTime = GetParameterValue<float>("destroyTime"); 
            }

            initialDelay = GetInitialDelay();

            if(initialDelay > 0f)
            {
                float startTime = Time.time;

                // As with a plain wait, <= means at least one frame passes whenever the delay is
                // positive.
                while (Time.time - startTime <= initialDelay)
                {
			        yield return null;			
                }				
            }


            Transform originalTransform = null;
            // An explicit original takes precedence over prefabName. With neither, nothing is
            // created and only the final yield runs.
            if(original == null)
            {
                if (!string.IsNullOrEmpty(prefabName))
                {                    
                    // The loaded asset serves only as the template; the scene object is the clone
                    // made below.
                    originalTransform = AssetsManager.LoadPrefab(prefabName).transform;
                }
            }
            else
            {
                originalTransform = original;
            }
            
            if(originalTransform != null)
            {
                
                Transform go = null;
                
                // Giving either position or rotation selects the positioned Instantiate. The
                // missing value defaults to Vector3.zero or Quaternion.identity.
                if (HasParameterValue("position") || HasParameterValue("rotation"))
                {
                    Vector3 position = TryGetParameterValue<Vector3>("position", Vector3.zero);
                    Quaternion rotation = TryGetParameterValue<Quaternion>("rotation", Quaternion.identity);
                    go = UnityEngine.Object.Instantiate(originalTransform, position, rotation) as Transform;
                }                    
                else
                {                    
                    go = UnityEngine.Object.Instantiate(originalTransform) as Transform;
                }
                       

                if (root != null)
                {
                    Transform parentTransform = null;
                    // A GameObject is not a Component, so the two branches cannot overlap. Any
                    // other root type leaves parentTransform null when it is passed on.
                    if (root is UnityEngine.Component)
                    {
                        parentTransform = (root as UnityEngine.Component).transform;
                    }
                    else if(root is GameObject)
                    {
                        parentTransform = (root as GameObject).transform;
                    }

                    UnityUtils.AttachToParent(go, parentTransform);
                }

                if(destroyTime != null)
                {
                    GameObject.Destroy(go.gameObject, (float)destroyTime);
                }


                // Stored under prefab as a Transform, whereas CreatePrefabSubTask stores a
                // GameObject under the same name.
                TrySetParameterValue("prefab", go);
            }

            yield return null;
		}



        protected virtual string GetPrefabName()
        {
            return TryGetParameterValue<string>("prefabName", null);
        }

        private float GetInitialDelay()
        {
            // Both bounds must be present to get a random delay. Random.Range with floats returns
            // a value inside the range, so 0.5 and 2 give anything from 0.5 to 2. If only one
            // bound is set, the fixed initialDelay is used, with a default of 0.
            float? initialDelayMin = TryGetParameterValue<float?>("initialDelayMin", null);
            float? initialDelayMax = TryGetParameterValue<float?>("initialDelayMax", null);

            if (initialDelayMin.HasValue && initialDelayMax.HasValue)
            {
                return UnityEngine.Random.Range(initialDelayMin.Value, initialDelayMax.Value);
            }
            else
            {
                return TryGetParameterValue<float>("initialDelay", 0f);
            }
        }    
	}
}
