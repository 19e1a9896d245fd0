/*
 * Moves the Transform resolved from the "target" parameter to the "to" position. It uses world
 * space by default, or the parent's space when "local" is true. The target may be a Transform, a
 * GameObject or any Component, and the move happens before the single yield.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class SetPositionSubTask : AbstractSubTask
    {
        public SetPositionSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return true;
        }
        public override IEnumerator Update()
        {
            object target = GetParameterValue<object> ("target");
            Vector3 to = GetParameterValue <Vector3> ("to");
            bool local = TryGetParameterValue("local", false);

            Transform transform = GetTransform(target);

            // localPosition is measured in the parent's space, so the same "to" value lands
            // elsewhere for a child than when it is assigned to position.
            if (local)
            {
                transform.localPosition = to;
            }
            else
            {
                transform.position = to;
            }

            yield return null;
        }

        /// <summary>
        /// Returns null for a null source or one of an unrecognized kind.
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
