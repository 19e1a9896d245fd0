/*
 * Unlock condition that holds exactly when the feature service reports the definition's
 * FeatureName as enabled.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;
using Game.Utils;

namespace Game.Locks.Checkers
{
	public class FeatureUnlockChecker : UnlockChecker<FeatureUnlockDefinition>
	{
		protected override bool CheckCondition(FeatureUnlockDefinition definition, IOperationContext context)
		{
			return AbstractFacade<FeatureService>.Instance.IsFeatureEnable(definition.FeatureName);
		}
	}
}
