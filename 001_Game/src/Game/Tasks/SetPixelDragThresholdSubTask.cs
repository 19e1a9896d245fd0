/*
 * Calls one of two methods on the PixelDragThreshold component of the EventSystem object, chosen
 * by the "reset" parameter. The component is kept in the task's own parameters between runs.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.UI;
using UnityEngine;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SetPixelDragThresholdSubTask : AbstractSubTask
    {
        PixelDragThreshold eventSystem;
        public SetPixelDragThresholdSubTask(ParametersDictionary parameters)
            : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            // When reset is true, the component is looked up on the object named EventSystem,
            // SetPrevPixelDragThreshold is called, and the component is stored under
            // "eventSystem". When reset is false, the stored component, if any, gets
            // ResetPixelDragThreshold. With nothing stored, the task does nothing.
            bool resetThreshold = TryGetParameterValue("reset", false);
            eventSystem = TryGetParameterValue("eventSystem", (PixelDragThreshold)null);
            if (resetThreshold)
            {
                eventSystem = GameObject.Find("EventSystem").GetComponent<PixelDragThreshold>();
                eventSystem.SetPrevPixelDragThreshold();
                SetParameterValue("eventSystem", eventSystem);
            }
            else if(eventSystem!=null)
            {
                eventSystem.ResetPixelDragThreshold();
            }
            yield return null;
        }
    }
}
