/*
 * Looks up the stage named by the required stageId parameter through MapFacade and stores the
 * soft-currency amount of its cost, as computed by CostHelper, in the scCost parameter for later
 * tasks to read.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Trades;
using Game.Facades;

namespace Game.Tasks.CheckState
{
    public class GetStageCostSubTask : AbstractSubTask {
        public GetStageCostSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return true;
        }

        MapFacade MapFacade {
            get {
                return AbstractFacade<MapFacade>.Instance;
            }
        }
        public override IEnumerator Update() {
            string stageId = GetParameterValue<string>("stageId");     
            var stage = MapFacade.GetStage(stageId);
            TrySetParameterValue("scCost", CostHelper.GetScAmount(stage.Cost));
            yield return null;
        }
    }
}
