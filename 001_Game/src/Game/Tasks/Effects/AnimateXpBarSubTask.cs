/*
 * Tells the island-map game state to show the XP reward for the last won stage, then finds the
 * active IslandMapScreen and yields each frame while its MainHud reports IsAnimatingXp.
 */
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using Game.UI.Home;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tasks.Effects {
    public class AnimateXpBarSubTask : AbstractSubTask {
        public AnimateXpBarSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateIslandMap().ShowStageXpRewardWithLastStageWon();
            var mainScreen = MonoBehaviourSingleton<Garvotor.UI.UIManager>.Instance.GetActiveScreen<IslandMapScreen>(IslandMapScreen.SCREEN_NAME);
            var userUI = mainScreen.MainHud;
            
            // If the flag already reads false on the first check, the task ends without waiting.
            while(userUI.IsAnimatingXp) {
                yield return null;
            }
        }
    }
}
