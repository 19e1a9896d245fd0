/*
 * Starts a Shaker shake on the target object with the given force and duration and finishes after
 * one yield, so later tasks run while the shake continues, unlike ShakeCameraSubTask, which waits
 * out the duration.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;
using Game.Logic;
using Game.UI.Home;
using Game.Utils;
using UnityEngine;

namespace Game.Tasks.Effects
{
    [UsedImplicitlyAttribute]
    public class ShakeSubTask : AbstractSubTask
    {
        public ShakeSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return false;
        }
        public override IEnumerator Update()
        {
            GameObject target = GetParameterValue<GameObject>("target");
            Vector3 force = GetParameterValue<Vector3>("force");
            float duration = GetParameterValue<float>("duration");
            var fromTarget = GetOrCreate<Shaker>(target);
            fromTarget.Shake(force, duration);
            
            yield return null;
        }

        /// <summary>
        /// Returns the object's existing component of type T or adds one, so repeated shakes reuse
        /// the same Shaker.
        /// </summary>
        T GetOrCreate<T>(GameObject source) where T : Component
        {
            var result = source.GetComponent<T>();
            if(result == null) {
                result = source.AddComponent<T>();
            }
            return result;            
        }
    }
}
