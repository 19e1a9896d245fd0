/*
 * Passes a periodic reward claim to the injected commands manager and reduces its failure callback
 * to a parameterless one.
 */
using Game.Api;
using Game.PeriodicReward.Domain;
using System;

namespace Game.PeriodicReward
{
	public class ClaimPeriodicReward : IClaimPeriodicReward
	{
		private readonly ICommandsManager _commandsManager;

		public ClaimPeriodicReward(ICommandsManager commandsManager)
		{
			_commandsManager = commandsManager;
		}

		public void Do(Action<Domain.PeriodicReward> successCallback, Action failCallback)
		{
			// The failure code and message are discarded, so callers learn only that the claim
			// failed.
			_commandsManager.ClaimPeriodicReward(successCallback, (code, message) => failCallback());
		}
	}
}
