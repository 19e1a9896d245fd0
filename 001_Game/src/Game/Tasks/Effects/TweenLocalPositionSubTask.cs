/*
 * Starts a position tween on the target GameObject toward the given position with ease-in
 * playback, with the duration defaulting to 1 second. It then yields one frame and does not wait
 * for the tween to finish.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Tasks.Effects
{
    public class TweenLocalPositionSubTask : AbstractSubTask
    {
        public TweenLocalPositionSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            GameObject target = GetParameterValue<GameObject>("target");
            Vector3 position = GetParameterValue<Vector3>("position");
            float duration = TryGetParameterValue<float>("duration", 1f);
            TweenPosition.Begin(target, duration, position).SetPlayMethod(Tweener.Method.EaseIn);
            yield return null;
        }
    }
}
