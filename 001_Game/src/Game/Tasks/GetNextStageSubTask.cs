/*
 * Scans every stage of every island for one that is unlocked and not completed. It writes that
 * stage's id, whether it is deactivated, how much soft currency is still missing to pay for it,
 * and whether any such stage exists. When none exists, it also turns off the cheat tool's stage
 * playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;
using Game.Map;
using Game.PlayerData;
using Game.Trades;

namespace Game.Tasks
{
	public class GetNextStageSubTask : AbstractSubTask
	{
		public GetNextStageSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

		public override bool AtOnce() { return true; }

		private WalletFacade walletFacade
		{
			get { return WalletFacade.Instance; }
		}
		
		private MapFacade mapFacade
		{
			get { return MapFacade.Instance; }
		}

		public override IEnumerator Update()
		{
			string stageName = string.Empty;
			bool deactivated = false;
			int cost = 0;
			bool availableStage = false;
			
			int sc = walletFacade.GetSoftCurrency();
			
			foreach (Island island in mapFacade.GetIslands())
			{
				foreach (Stage stage in island.Stages)
				{
					// Each match overwrites the previous one, so the last qualifying stage in
					// island order wins.
					if (!stage.IsLocked && stage.State != StageState.Completed)
					{
						availableStage = true;
						stageName = stage.Id;
						deactivated = stage.State == StageState.Deactivated;

						// For example, a cost of 500 with 300 in the wallet leaves 200 missing,
						// and with 800 in the wallet it gives 0.
						cost = Math.Max(0, CostHelper.GetScAmount(stage.Cost) - sc);
					}
				}
			}

			if (!availableStage)
			{
				CheatTool.Instance.PlayStages = false;
			}

			TrySetParameterValue("stage", stageName);
			TrySetParameterValue("deactivated", deactivated);
			TrySetParameterValue("cost", cost);
			TrySetParameterValue("availableStage", availableStage);
			yield return null;
		}
	}
}
