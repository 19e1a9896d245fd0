/*
 * Automated step that adds time to the current challenge through the gameplay state's constructor
 * cheats.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;

namespace Game.Tasks.Auto
{
    public class AutoExtendChallengeSubTask : GameAutoSubtaskAbstract
    {
        public AutoExtendChallengeSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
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
            var gamePlay = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay();
            // When no gameplay state is returned, the step finishes without changing anything.
            if (gamePlay != null)
            {
                gamePlay.ConstructorCheats.AddTime();
            }

            yield return null;
        }
    }
}
