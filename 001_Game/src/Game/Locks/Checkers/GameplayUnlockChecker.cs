/*
 * Unlock condition on the current gameplay session. It fails when there is no gameplay data. After
 * that, each criterion the definition sets must match: bombs used, wrong voxels, gameplay state
 * and challenge text id. The two string criteria are compared case-insensitively. GameMechanic has
 * no unset check and is compared every time.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
	public class GameplayUnlockChecker : UnlockChecker<GameplayUnlockDefinition>
    {

		protected override bool CheckCondition(GameplayUnlockDefinition definition, IOperationContext context){
						
			var gameplayFacade = AbstractFacade<GameplayFacade>.Instance;

			if (gameplayFacade.GetGameplayData() == null)
				return false;

			var gameplayData = gameplayFacade.GetGameplayData();
			if (definition.BombsUsed != null)
			{
				if (definition.BombsUsed != gameplayData.CurrentBombsUsed)
					return false;
			}

			if (definition.WrongVoxels != null)
			{
				if (definition.WrongVoxels != gameplayData.CurrentIncorrectVoxels)
					return false;
			}

			if (!string.IsNullOrEmpty(definition.State))
			{
				// The state enum's name is lower-cased on both sides, so the definition's State
				// matches in any letter case.
				if (definition.State.ToLower() != gameplayFacade.GetGameplayState().ToString().ToLower())
					return false;
			}

			if (!string.IsNullOrEmpty(definition.ChallengeTextId))
			{
				if (definition.ChallengeTextId.ToLower() != gameplayData.ChallengeTextId.ToLower())
					return false;
			}
			
			if (definition.GameMechanic != gameplayData.GameMechanic)
					return false;
			
			return true;
		}

    }
}
