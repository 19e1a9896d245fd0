/*
 * Waits as a coroutine until the map stage named by the "stageId" parameter reaches the state
 * named by the "state" parameter, comparing both states as lower-cased text. Update reads the
 * parameters and checks the stage once. If it doesn't match yet, Update subscribes one handler to
 * the stage-activated and stage-completed events. The handler sets Completed and unsubscribes when
 * an event carries a matching stage. Cancel removes the same listeners.
 */
using System;
using System.Collections;
using Game.Data.Player.World.Events;
using Game.Facades;
using Game.Logic;
using Game.UI;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.UI.Home;
using UnityEngine.Assertions.Comparers;
using Garvotor.Utils;
using Game.PlayerData;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class WaitStageChangeStateSubTask : AbstractSubTask
    {
        private string state;
        private string stageId;

        public WaitStageChangeStateSubTask(ParametersDictionary parameters)
            : base(parameters)
        {  
        }

        public override bool AtOnce()
        {
            return false;
        }

        private MapFacade MapFacade
        {
            get { return MapFacade.Instance; }
        }

        public bool Completed { get; protected set; }
        public string SubscreenName { get; protected set; }

        public override IEnumerator Update()
        {
            Completed = false;

            // Parameters are read on each Update run, so the handler compares against the values
            // of the current run.
            state = GetParameterValue<string>("state");
            stageId = GetParameterValue<string>("stageId");

            var stage = MapFacade.GetStage(stageId);
            // Only a state mismatch on a stage whose Id equals stageId causes waiting; for
            // example, State printing as "Locked" against the parameter "locked" counts as already
            // reached.
            if (stage.State.ToString().ToLower() != state.ToLower() && stage.Id == stageId)
            {
                BindCallbacks();
            }
            else
            {
                Completed = true;
            }
            
            // Yields null once per step until the handler sets Completed; with no matching event
            // this never ends unless the task is cancelled.
            while(!Completed)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Event arguments of any other type are ignored, and a stage that does not match leaves
        /// the listeners bound.
        /// </summary>
        private void OnStageChange(object sender, EventArgs args)
        {
            if (args is ActivateStageEventArgs)
            {
                Stage stage = ((ActivateStageEventArgs) args).Stage;
                if (IsStageStateAsExpected(stage))
                {
                    Completed = true;
                    UnbindCallbacks();
                }
            }
            else if (args is CompleteStageEventArgs)
            {
                Stage stage = ((CompleteStageEventArgs)args).Stage;
                if (IsStageStateAsExpected(stage))
                {
                    Completed = true;
                    UnbindCallbacks();
                }
            }
        }

        private bool IsStageStateAsExpected(Stage stage)
        {
            return stage.State.ToString().ToLower() == state.ToLower() && stage.Id == stageId;
        }


        public override void Cancel()
        {
            UnbindCallbacks();
        }

        private void BindCallbacks()
        {
            MapFacade.AddStageActivatedListener(OnStageChange);
            MapFacade.AddStageCompletedListener(OnStageChange);
        }

        private void UnbindCallbacks()
        {
            MapFacade.RemoveStageActivatedListener(OnStageChange);
            MapFacade.RemoveStageCompletedListener(OnStageChange);
        }
    }
}
