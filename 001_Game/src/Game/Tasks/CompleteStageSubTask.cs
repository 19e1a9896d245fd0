/*
 * Drives one map stage to completion as a coroutine step. Update reads the stageId parameter and
 * activates the stage through the commands manager if it is deactivated, otherwise it sends a
 * completion command. It then yields frames until a command callback sets the shared _completed
 * flag, and activation success chains into CompleteStage.
 */
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Api;
using Game.Api.Worlds;
using Game.Data.Challenge;
using Game.Facades;
using Game.PlayerData;
using Game.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tasks
{
    public class CompleteStageSubTask : AbstractSubTask
    {
        public CompleteStageSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        /// <summary>
        /// Reset at the start of each Update and set only by the command callbacks, which is what
        /// ends the wait loop.
        /// </summary>
        bool _completed;

        public override IEnumerator Update()
        {
            _completed = false;
            string stageId = GetParameterValue<string>("stageId");

            var stage = AbstractFacade<MapFacade>.Instance.GetStage(stageId);
            if (stage.State == StageState.Deactivated)
            {
                ActivateStage(stageId);
            }
            else
            {
                CompleteStage(stageId);
            }

            while(!_completed) {
                yield return null;
            }
        }

        void CompleteStage(string stageId) {
            var stageCompletedData = new StageCompletedData(stageId, 28, 15, 0, 0, 15, 1);
            GameInstances.commandsManager.CompleteStage(stageCompletedData,
                                                    (CompleteStageResponse result) => { 
                                                        // Success and failure both set the flag, so the task
                                                        // finishes whatever the server answers.
                                                        _completed = true;
                                                    },
                                                    (code, message) => { _completed = true; });              
        }

        void ActivateStage(string stageId) {
            // An activation error ends the task without completing the stage, and only the success
            // callback goes on to CompleteStage.
            GameInstances.commandsManager.ActivateStage(stageId,
                (Validation v) => { },
                () => { CompleteStage(stageId); },
                (code, message) => { _completed = true; });
        }
    }
}
