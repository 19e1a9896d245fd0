/*
 * Pauses or resumes the running gameplay from a task. The "state" parameter is lower-cased;
 * "playing" calls ResumeGame and "paused" calls StopGame on the gameplay state's Constructor. Any
 * other value does nothing before the single yield.
 */
using System.Collections;
using Game.Logic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using UnityEngine;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SetGameplayStateSubTask : AbstractSubTask
    {
        public SetGameplayStateSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            // Lower-casing makes the match case-insensitive, so "Paused" and "PAUSED" both stop
            // the game. The gameplay state must exist when either branch runs, since its result is
            // used without a null check.
            string state = GetParameterValue<string>("state").ToLower();
            switch (state)
            {
                case "playing":
                    MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Constructor.ResumeGame();
                    Debug.Log("Resume game from task");
                    break;

                case "paused":
                    MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Constructor.StopGame();
                    Debug.Log("Stop game from task");
                    break;
            }

            yield return null;
        }
    }
}
