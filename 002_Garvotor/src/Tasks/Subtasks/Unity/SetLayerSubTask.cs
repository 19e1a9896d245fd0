/*
 * Moves a GameObject, or the GameObject owning a Transform, onto the layer named by the "layer"
 * parameter, together with its descendants, through UnityUtils.SetLayerRecursively.
 */
using Garvotor.Tasks.Parameter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class SetLayerSubTask : AbstractSubTask
    {
        public SetLayerSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override IEnumerator Update()
        {
            object target = TryGetParameterValue <object>("target", null);
            string layer = GetParameterValue <string>("layer");

            // A missing target, or one that is neither a GameObject nor a Transform, is skipped
            // silently. The "layer" parameter is still read with GetParameterValue.
            if (target != null)
            {
                GameObject go = null;
                if (target is GameObject)
                {
                    go = (GameObject)target;
                }
                else if (target is Transform)
                {
                    go = ((Transform)target).gameObject;
                }

                if (go != null)
                {
                    UnityUtils.SetLayerRecursively(go, layer);
                }
            }

            yield return null;
        }
    }
}
