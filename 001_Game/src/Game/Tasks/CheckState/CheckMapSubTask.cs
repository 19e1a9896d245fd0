/*
 * Compares one map stage's state with an expected state name from the stageId and stageState
 * parameters, and keeps formatted expected and current strings for the error report returned by
 * ExpectedState and CurrentState.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;
using Game.PlayerData;

namespace Game.Tasks.CheckState {
    public class CheckMapSubTask : AbstractWeldazaCheckStateSubTask {
        string currentState = "stage: {0} - state: {1}";
        string expectedState = "stage: {0} - state: {1}";
        public CheckMapSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override string CheckTaskName { 
            get {
                return "CheckMap";
            }   
        }
        MapFacade MapFacade {
            get {
                return AbstractFacade<MapFacade>.Instance;
            }
        }
        protected override bool CheckState()
        {
            var playerFacade = AbstractFacade<PlayerFacade>.Instance;
            var stageId = TryGetParameterValue<string>("stageId", null);
            var stageState = TryGetParameterValue<string>("stageState", null);
            
            expectedState = string.Format(expectedState, stageId, stageState);

            var success = true;
            // The check runs only when both parameters are non-empty; otherwise it passes and the
            // current string stays an unformatted template.
            if(!string.IsNullOrEmpty(stageId) && !string.IsNullOrEmpty(stageState)) {
                var stage = MapFacade.GetStage(stageId);
                var currentStageState = stage.State;
                currentState = string.Format(currentState, stage.Id, currentStageState.ToString());
                // Both sides are lowercased before comparing, so "Active" and "active" count as
                // equal.
                if(currentStageState.ToString().ToLower() != stageState.ToLower()) {
                    success = false;
                }
            }            
            return success;
        }
        protected override string CurrentState()
        {
            return currentState;
        }
        protected override string ExpectedState()
        {
            return expectedState;
        }

    }
}
