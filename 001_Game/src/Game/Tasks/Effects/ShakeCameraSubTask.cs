/*
 * Shakes the camera from the camera parameter with a force vector for a duration through a Shaker
 * component, and keeps the task running until that duration has elapsed.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Utils;
using UnityEngine;

namespace Game.Tasks.Effects
{
    public class ShakeCameraSubTask : AbstractSubTask
    {
        public ShakeCameraSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            var startTime = Time.time;
            Camera target = GetParameterValue<Camera>("camera");
            Vector3 force = GetParameterValue<Vector3>("force");
            float duration = GetParameterValue<float>("duration");
            // Reusing an existing Shaker avoids adding a second one when the same camera is shaken
            // again.
            var fromTarget = GetOrCreate<Shaker>(target.gameObject);
            fromTarget.Shake(force, duration);
            
            // Measured from the time captured before the shake began; the loop exits once more
            // than duration seconds have passed.
            while(Time.time - startTime <= duration) {
                yield return null;
            }
        }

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
