/*
 * Unlock condition that compares the GameLogic singleton's current state name with GameStateName.
 * In the island-map state, an optional Island also requires the shown island's id to match.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Garvotor.Utils;
using Game.Locks.Definitions;
using Game.Logic;

namespace Game.Locks.Checkers
{
	public class GameStateUnlockChecker : UnlockChecker<GameStateUnlockDefinition>
    {
		protected override bool CheckCondition(GameStateUnlockDefinition definition, IOperationContext context)
		{
			var name = MonoBehaviourSingleton<GameLogic>.Instance.State.ToString();
			// The state is compared through the enum's ToString, so GameStateName must match the
			// member name exactly, including case.
			if (definition.GameStateName != name)
				return false;
			if (definition.GameStateName == GameState.IslandMap.ToString())
			{
				if (definition.Island != null && MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateIslandMap().GetIslandId() != definition.Island)
					return false;
			}

			return true;
		}
	}
}
