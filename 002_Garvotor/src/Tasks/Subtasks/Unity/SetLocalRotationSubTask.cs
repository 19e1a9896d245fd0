/*
 * Sets the local rotation of the Transform resolved from the "target" parameter, which may be a
 * Transform, a GameObject or any Component. When "rotation" is not given it uses the identity
 * rotation. The change is applied before a single yield.
 */
using Garvotor.Tasks.Parameter;
using System.Collections;
using System.Collections.Generic;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class SetLocalRotationSubTask : AbstractSubTask
    {
        public SetLocalRotationSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return true;
        }
        public override IEnumerator Update()
        {
            // The target is read untyped and cast to UnityEngine.Object, so a non-null value of
            // any other type fails at this cast.
            UnityEngine.Object target = (UnityEngine.Object) GetParameterValue("target");     
            UnityEngine.Quaternion rotation = this.TryGetParameterValue("rotation", UnityEngine.Quaternion.identity);
                        
            UnityEngine.Transform targetTransform = GetTransform(target);
                        
            if (targetTransform != null)
            {
                targetTransform.localRotation = rotation;
            }

            yield return null;
        }
        /// <summary>
        /// Resolves a Transform from the supported source kinds. Null or any other object returns
        /// null, and Update then leaves the rotation untouched.
        /// </summary>
        private UnityEngine.Transform GetTransform(object source)
        {
            if (source == null)
            {
                return null;
            }

            UnityEngine.Transform result = null;
            if (source is UnityEngine.Transform)
                result = (UnityEngine.Transform)source;
            else if (source is UnityEngine.GameObject)
                result = ((UnityEngine.GameObject)source).transform;
            else if (source is UnityEngine.Component)
                result = ((UnityEngine.Component)source).transform;

            return result;
        }
    }
}
