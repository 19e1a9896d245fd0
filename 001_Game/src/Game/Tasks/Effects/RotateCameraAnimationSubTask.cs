/*
 * Does no work: Update yields a single frame and ends, and OnComplete has an empty body.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks.Effects
{
    public class RotateCameraAnimationSubTask : AbstractSubTask
    {

        public RotateCameraAnimationSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            yield return null;
        }

        void OnComplete()
        {
        }
    }
}
