/*
 * Reads and writes the next periodic-reward claim time stored on the player model, so an update
 * changes that shared model directly.
 */
using Game.PlayerData;
using System;

namespace Game.PeriodicReward
{
	public class GetNextClaimDate : IGetNextClaimDate
	{
		private readonly PlayerModel _playerModel;

		public GetNextClaimDate(PlayerModel playerModel)
		{
			_playerModel = playerModel;
		}

		public DateTime Do()
		{
			return _playerModel.PeriodicRewardNextClaimDate;
		}

		public void Update(DateTime newDate)
		{
			_playerModel.PeriodicRewardNextClaimDate = newDate;
		}
	}
}
