/*
 * Plays stage animations on each activated island controller and then holds the task for the
 * requested duration. The state parameter picks the animation: completed runs
 * AnimateCompletedStages and newIsland runs AnimateActivatedStages.
 */
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Map;
using System;

namespace Game.Tasks.Effects {
    public class AnimateStageSubTask : AbstractSubTask {
        public AnimateStageSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            // Captured before the animations start, so the wait is measured from the beginning of
            // Update.
            var startTime = Time.time;
            var islandControllers = TryGetParameterValue<List<IslandController>>("islandControllers", null);
            var duration = GetParameterValue<float>("duration");
            var animState = GetParameterValue<string>("state");

            // A missing controller list, or a state that matches neither case-sensitive name,
            // plays nothing but still waits the full duration.
            if(islandControllers != null) {
                if(animState.Equals("completed")) {
                    foreach(var step in islandControllers)
                    {
                        if(step.IsActivated) { 
                            step.AnimateCompletedStages();
                        }
                    }
                } else if(animState.Equals("newIsland")) {
                    foreach(var step in islandControllers)
                    {
                        if(step.IsActivated) { 
                            step.AnimateActivatedStages();
                        }
                    }
                }
            }

            // The <= comparison keeps yielding until more than duration seconds have passed.
            while(Time.time - startTime <= duration) {
                yield return null;
            }
        }
    }
}
