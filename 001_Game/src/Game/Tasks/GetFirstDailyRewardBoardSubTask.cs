/*
 * Requests the daily reward board through the commands manager and stores a received board in the
 * shared daily reward board collection. It yields one frame at a time until either the success or
 * the error callback has run.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.DailyReward.Action;
using Game.Utils;

namespace Game.Tasks
{
	public class GetFirstDailyRewardBoardSubTask : AbstractSubTask
	{
		public GetFirstDailyRewardBoardSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

		public override IEnumerator Update()
		{
			bool done = false;
			GameInstances.commandsManager.GetDailyRewardBoard(delegate(DailyRewardBoard board)
			                                                  {
				                                                  done = true;
				                                                  GameInstances.dailyRewardBoards.Put(board);
			                                                  },
			                                                              delegate(string s1, string s2)
			                                                              {
				                                                              done = true;
			                                                              }, false);

			// Only a callback ends the wait. If a callback runs during the request call itself, no
			// frame is yielded.
			while (!done)
			{
				yield return null;
			}
		}
	}
}
