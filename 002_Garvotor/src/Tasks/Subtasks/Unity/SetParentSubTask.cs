/*
 * Reparents the "target" Transform under the "root" Transform in a single step, choosing how to
 * attach from the "maintainPosition" parameter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Garvotor.Xml.Utils;
using Garvotor.Tasks.Parameter;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class SetParentSubTask : AbstractSubTask
    {
        public SetParentSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            Transform target = GetParameterValue<Transform>("target");
            Transform root = GetParameterValue<Transform>("root");
            bool mantainPosition = TryGetParameterValue("maintainPosition", false);

            // When true, the UnityUtils.AttachToParent helper does the reparenting. Otherwise the
            // parent is assigned directly, which Unity performs while keeping the world position.
            if (mantainPosition)
            {
                UnityUtils.AttachToParent(target.transform, root);
            }
            else
            {
                target.parent = root;
            }

            yield return null;
        }               
    }
}
