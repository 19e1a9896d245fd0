/*
 * Shows or hides the play-level button by activating or deactivating the GameObject registered as
 * "ButtonPlayLevelParent" with GameTaskTriggersManager, using the boolean "visible" parameter.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Logic;
using UnityEngine;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SetPlayStageButtonStateSubTask : AbstractSubTask
    {
        public SetPlayStageButtonStateSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            TaskTriggers.IAnimableComponent animable = TaskTriggers.GameTaskTriggersManager.GetInstance().GetAnimableComponent("ButtonPlayLevelParent");
            // When nothing is registered under that id, the task finishes without reading
            // "visible", so a missing parameter goes unnoticed then.
            if(animable!=null){
                bool visibility = GetParameterValue<bool>("visible");
                animable.GetGameObject().SetActive(visibility);
            }
            yield return null;
        }
    }
}
