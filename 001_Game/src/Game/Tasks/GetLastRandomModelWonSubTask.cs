/*
 * Writes the last hypercube model won to "blueprintId", taken from whichever of the main and
 * base-building game states exist.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

using Garvotor.Utils;
using Game.Logic;

namespace Game.Tasks
{
	public class GetLastRandomModelWonSubTask : AbstractSubTask 
	{
		public GetLastRandomModelWonSubTask( Dictionary<string, ITaskParameter> parameters ) : base(parameters) {}
		public override bool AtOnce() { return true; }
		public override System.Collections.IEnumerator Update()
		{
            // Both states are checked in order, so when both exist the base-building value
            // overwrites the main one. With neither, blueprintId is left unchanged.
            if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain() != null)
                TrySetParameterValue("blueprintId", MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().GetLastHypercubeModelWon());
            if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding() != null)
                TrySetParameterValue("blueprintId", MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().GetLastHypercubeModelWon());
            yield return null;
		}
	}
}
