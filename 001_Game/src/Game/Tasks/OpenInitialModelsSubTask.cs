/*
 * Starts a fixed two-level sequence, "screeny" then "ducky", through a new challenge navigation
 * service. It passes one rule list per level and GameState.IslandMap, then ends without yielding a
 * frame.
 */
using System.Collections;
using System.Collections.Generic;

using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Logic;
using Game.Logic.Gameplay.GameRules;

namespace Game.Tasks
{
	public class OpenInitialModelsSubTask : AbstractSubTask
	{
		public OpenInitialModelsSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			List<string> ids = new List<string> { "screeny","ducky" };
			List<IGameRule> goals1 = new List<IGameRule>
			{
				new OptionalVoxelsRule(100,true, RuleType.Result.WIN),
				new DisableBombRule(),
				new DisableCancelRule(),
			};

			
			List<IGameRule> goals2 = new List<IGameRule>
			{
				new OptionalVoxelsRule(100,true, RuleType.Result.WIN),
				new DisableBombRule(),
				new DisableCancelRule(),
				new DisableResetCameraRule(), 
				new DisableDeleteVoxelRule(),
			};
			
			// The rule lists are passed as goals2 then goals1. goals2 adds the reset-camera and
			// delete-voxel restrictions to the three rules both lists share.
			List<List<IGameRule>> goals = new List<List<IGameRule>>
			{
				goals2,goals1
			};
		
			var navigation = new ChallengeNavigationService();
			navigation.PlaySequenceLevels(ids, goals, null, GameState.IslandMap);
			yield break;
		}
	}
}
