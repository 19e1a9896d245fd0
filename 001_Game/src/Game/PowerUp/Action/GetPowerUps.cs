/*
 * Fetches the player's power-ups through the commands manager. The success callback and the
 * optional error callback are passed straight through, and the error callback is null when the
 * caller leaves it out.
 */
using Game.Api;
using Game.PowerUp.Domain;
using System;
using System.Collections.Generic;

namespace Game.PowerUp.Action
{
	public class GetPowerUps
	{

		private ICommandsManager _commandManager;

		public GetPowerUps(ICommandsManager commandsManager)
		{
			_commandManager = commandsManager;
		}

		public void Do(System.Action<List<Domain.PowerUp>> onSuccess, System.Action<string, string> onError = null)
		{
			ExecuteCommand(onSuccess, onError);
		}

		private void ExecuteCommand(System.Action<List<Domain.PowerUp>> onSuccess, System.Action<string, string> onError)
		{
			_commandManager.GetPowerUps(onSuccess, onError);
		}

	}
}
