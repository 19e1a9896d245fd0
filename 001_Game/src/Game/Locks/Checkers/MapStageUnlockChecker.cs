/*
 * Checks a map stage against two optional filters: a list of allowed state names and a locked
 * flag. Each filter that is set must hold, and a filter that is null is skipped.
 */
using System;
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;
using Game.PlayerData;

namespace Game.Locks.Checkers
{
    public class MapStageUnlockChecker : UnlockChecker<MapStageUnlockDefinition>
    {
        protected override bool CheckCondition(MapStageUnlockDefinition definition, IOperationContext context)
        {
            var stage = MapFacade.Instance.GetStage(definition.StageId);

            var stageState = stage.State;
            if (definition.StageStates != null)
            {
                bool conditionMet = false;
                // Every entry is compared case-insensitively with the stage state's enum text, and
                // one matching entry is enough to pass this filter.
                foreach (string state in definition.StageStates)
                {
                    if (state.ToLower() == stageState.ToString().ToLower())
                        conditionMet = true;
                }

                if (!conditionMet)
                    return false;
            }

            // With Unlocked true, a locked stage fails. With Unlocked false, an unlocked stage
            // fails.
            if (definition.Unlocked != null && (stage.IsLocked == definition.Unlocked))
                return false;

            return true;
        }
    }
}
