/*
 * Sets the local scale of a target's Transform from a "scale" parameter that may be either a
 * Vector3 or a single number applied to all three axes. Update first reads the parameter as a
 * Vector3. Only when that read gives zero is the raw value read again and converted to float.
 */
using Garvotor.Tasks.Parameter;
using Garvotor.Xml.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class SetLocalScaleSubTask : AbstractSubTask
    {
        public SetLocalScaleSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
            
        }
        public override bool AtOnce()
        {
            return true;
        }
        public override IEnumerator Update()
        {
            object target = GetParameterValue<object>("target");
            Transform targetTransform = GetTransform(target);

            if (targetTransform != null)
            {
                Vector3 scale = this.TryGetParameterValue("scale", Vector3.zero);
                object xScale = null;
                if (scale == Vector3.zero)
                {
                    xScale = this.TryGetParameterValue<object>("scale", null);
                }

                Vector3 finalScale = Vector3.one;
                // No usable parameter gives (1,1,1). A non-zero Vector3 is used as is. Otherwise a
                // number such as 2 is converted and becomes (2,2,2).
                if (scale == Vector3.zero && xScale == null)
                    finalScale = Vector3.one;
                else if (scale != Vector3.zero)
                    finalScale = scale;
                else
                    finalScale = (Vector3.one * ReflectionHelper.ConvertTo<float>(xScale));
                
                targetTransform.localScale = finalScale; 
            }

            yield return null;
        }
        /// <summary>
        /// Returns null for a null or unrecognized target, and Update then leaves the scale
        /// unchanged.
        /// </summary>
        private Transform GetTransform(object source)
        {
            if (source == null)
            {
                return null;
            }

            if (source is Transform)
                return (Transform)source;
            if (source is GameObject)
                return ((GameObject)source).transform;
            if (source is Component)
                return ((Component)source).transform;

            return null;
        }
    }
}
