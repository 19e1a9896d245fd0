/*
 * Unlock condition matched against cheat-tool toggles. Each of AutoTutorial, PlayRandoms and
 * PlayStages that the definition sets must equal CheatTool's current value, and unset ones are
 * skipped.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Locks.Definitions;
using UnityEngine;

namespace Game.Locks.Checkers
{    
    public class CheatUnlockChecker : UnlockChecker<CheatUnlockDefinition>
	{

		protected override bool CheckCondition(CheatUnlockDefinition definition, IOperationContext context)
		{
			// The HasValue guard keeps an unset flag from being compared against the tool's value.
			if (definition.AutoTutorial.HasValue)
				if (definition.AutoTutorial != CheatTool.Instance.AutoTutorial)
					return false;

			if (definition.PlayRandoms.HasValue)
				if (definition.PlayRandoms != CheatTool.Instance.PlayRandoms)
					return false;

			if (definition.PlayStages.HasValue)
				if (definition.PlayStages != CheatTool.Instance.PlayStages)
					return false;

			return true;
		}
		
    }
}
