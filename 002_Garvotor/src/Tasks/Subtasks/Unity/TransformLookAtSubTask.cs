/*
 * Turns a source object to face a target, either at once or through a timed rotation over frames.
 * The target may be a Vector3 or a Transform, GameObject or Component, and a mask vector can hold
 * chosen axes at the source's own coordinates. When "animated" is set, Update slerps forward over
 * rotationTime seconds (0.2 by default); otherwise it sets forward directly.
 */
using Garvotor.Tasks.Parameter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class TransformLookAtSubTask : AbstractSubTask
    {
        public TransformLookAtSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return false;
        }
        public override IEnumerator Update()
        {
            object source = this.GetParameterValue <object> ("source");
			object target = this.GetParameterValue <object> ("target");
            bool animated = this.TryGetParameterValue("animated", false);
            float rotationTime = this.TryGetParameterValue("rotationTime", 0.2f);
            Vector3 mask = this.TryGetParameterValue("mask", Vector3.one);

            Transform sourceTransform = GetTransform(source);

            if (sourceTransform != null)
            {
                Vector3 lookAtPos = GetPosition(target);

                // GetPosition returns zero for a target it cannot read, and this check then skips
                // the turn. A target exactly at the world origin is skipped the same way.
                if (lookAtPos != Vector3.zero)
                {
	                // A zero mask component takes the source's coordinate. For example, source
	                // (0,5,0), target (3,1,4) and mask (1,0,1) give (3,5,4), whose direction
	                // (3,0,4) normalizes to (0.6,0,0.8).
	                lookAtPos = new Vector3
			        (
				        mask.x == 0 ? sourceTransform.position.x : lookAtPos.x,
				        mask.y == 0 ? sourceTransform.position.y : lookAtPos.y,
				        mask.z == 0 ? sourceTransform.position.z : lookAtPos.z
			        );
					
                    Vector3 targetDirection = lookAtPos - sourceTransform.position;

                    if (animated && rotationTime > 0)
                    {
                        float elapsedTime = 0.0f;
                        Vector3 sourceDirection = sourceTransform.forward;

                        while (elapsedTime < rotationTime)
                        {
                            // The fraction runs from 0 toward 1 frame by frame, and the slerped
                            // vector is normalized before being assigned.
                            sourceTransform.forward = Vector3.Slerp(sourceDirection, targetDirection, elapsedTime / rotationTime).normalized;

                            elapsedTime += Time.deltaTime;
                            yield return null;
                        }

                        // The loop ends before the fraction reaches 1, so forward is snapped to
                        // the exact direction.
                        sourceTransform.forward = targetDirection.normalized;
                    }
                    else
                    {
                        sourceTransform.forward = targetDirection.normalized;
                    }
                }                
            }
            yield return null;
        }

        private Transform GetTransform(object source)
        {
            Transform result = null;
            if (source is Transform)
                result = (Transform)source;
            else if (source is GameObject)
                result = ((GameObject)source).transform;
            else if (source is Component)
                result = ((Component)source).transform;

            return result;
        }

        private Vector3 GetPosition(object source)
        {
            Vector3 result = Vector3.zero;
            if (source is Vector3)
                result = ((Vector3)source);
            else if (source is Transform)
                result = ((Transform)((Transform)source).transform).position;
            else if (source is GameObject)
                result = ((GameObject)source).transform.position;
            else if (source is Component)
                result = ((Component)source).transform.position;

            return result;
        }
    }
}
