/*
 * Simulates a tap on a registered animable object after an optional delay. It waits "delay"
 * seconds (0 when absent), looks up the required "id" in GameTaskTriggersManager, logs it and
 * calls that component's OnTap.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using Game.TaskTriggers;
using UnityEngine.Assertions;
using UnityEngine;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class TapAnimableObjSubTask : AbstractSubTask
    {
        public TapAnimableObjSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            float startTime = Time.time;
            float delay = TryGetParameterValue("delay", 0f);
            string id = GetParameterValue<string>("id");
            // The <= comparison makes even a zero delay wait one frame. An id with nothing
            // registered is skipped without error.
            while (Time.time - startTime <= delay)
            {
                yield return null;
            }

            IAnimableComponent animable = GameTaskTriggersManager.GetInstance().GetAnimableComponent(id);
            if (animable != null)
            {
                Debug.LogFormat("Tap object {0}", id);
                animable.OnTap();
            }
        }

    }
}
