/*
 * Starts a scale tween on the target GameObject toward the given scale, with an optional easing
 * method (linear by default) and a duration defaulting to 1 second. It yields one frame without
 * waiting for the tween to end.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Tasks.Effects
{
    public class TweenLocalScaleSubTask : AbstractSubTask
    {
        public TweenLocalScaleSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            GameObject target = GetParameterValue<GameObject>("target");
            Vector3 scale = GetParameterValue<Vector3>("scale");
            float duration = TryGetParameterValue<float>("duration", 1f);

            Tweener.Method easeType = TryGetParameterValue("easeType", Tweener.Method.Linear);

            TweenScale.Begin(target, duration, scale).SetPlayMethod(easeType);
            yield return null;
        }
    }
}
