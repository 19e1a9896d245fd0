/*
 * Turns off physics collisions between two objects by finding a Collider for each and calling
 * Physics.IgnoreCollision on the pair. GetCollider turns a GameObject or Component into its
 * Transform and prefers a collider on that object before searching its children.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using System;

using Garvotor.Utils.Assets;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class IgnoreCollisionSubTask : AbstractSubTask
	{
		public IgnoreCollisionSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			UnityEngine.Object first = TryGetParameterValue<UnityEngine.Object>("first", null);
			UnityEngine.Object last = TryGetParameterValue<UnityEngine.Object>("last", null);

            Collider firstCollider = GetCollider(first);
            Collider lastCollider = GetCollider(last);
		    
		    // If either side is missing, or has no collider anywhere in its hierarchy, the call is
		    // skipped without an error.
		    if(firstCollider != null && lastCollider != null)
		    {
                Physics.IgnoreCollision(firstCollider, lastCollider);
		    }			

			yield return null;
		}

	    /// <summary>
	    /// Returns only the first collider found, so an object made of several colliders still
	    /// collides through the others.
	    /// </summary>
	    public Collider GetCollider(UnityEngine.Object obj)
	    {
            Transform firstTransformt = null;
	    
            if (obj is GameObject)
            {
                firstTransformt = (obj as GameObject).transform;
            }
            else if (obj is Component)
            {
                firstTransformt = (obj as Component).transform;
            }

            Collider collider = null;
            if(firstTransformt != null)
            {
                collider = firstTransformt.GetComponent<Collider>();
                // GetComponentInChildren also checks the object itself, so this fallback adds only
                // the children's colliders.
                if(collider == null)
                {                    
                    collider = firstTransformt.GetComponentInChildren<Collider>();
                }
            }
		
	        return collider;
	    }
	}
}
