/*
 * Automated step that waits a delay and then completes the current challenge model through the
 * constructor cheats.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using UnityEngine;

namespace Game.Tasks.Auto
{
    public class AutoWinChallengeSubTask : GameAutoSubtaskAbstract
    {
        public AutoWinChallengeSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        protected override bool AutoEnabled()
        {
            return CheatTool.Instance.AutoTutorial ?? false;
        }

        public override IEnumerator UpdateAuto()
        {
            var delay = TryGetParameterValue("delay", 0f);

            var startTime = Time.time;

            Debug.Log("Waiting to win challenge");

            // Waits in scaled game time; the <= check means at least one frame passes even with a
            // delay of 0.
            while (Time.time - startTime <= delay)
            {
                yield return null;
            }

            Debug.Log("Winning challenge");
            // The gameplay state is fetched after the wait, so it reflects the moment the delay
            // ends. If there is none, nothing is completed.
            var gamePlay = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay();
            if (gamePlay != null)
            {
                gamePlay.ConstructorCheats.CompleteModel();
            }
        }
    }
}
