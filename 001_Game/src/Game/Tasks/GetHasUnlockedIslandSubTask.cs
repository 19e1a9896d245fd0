/*
 * Writes whether the player has unlocked an island to "unlockedIsland", read from the main game
 * state. When no main state exists, the parameter is left unchanged.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

using Garvotor.Utils;
using Game.Logic;

namespace Game.Tasks
{
    public class GetHasUnlockedIslandSubTask : AbstractSubTask
    {
        public GetHasUnlockedIslandSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }
        public override System.Collections.IEnumerator Update()
        {
            if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain() != null)
                TrySetParameterValue("unlockedIsland", MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().HasUnlockedIsland());
            yield return null;
        }
    }
}
