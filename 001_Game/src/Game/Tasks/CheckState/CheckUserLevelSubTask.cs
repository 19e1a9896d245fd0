/*
 * Checks the player's XP and level from PlayerFacade against optional exact, minimum and maximum
 * parameters, and formats expected and current strings for the error report.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;

namespace Game.Tasks.CheckState {
    public class CheckUserLevelSubTask : AbstractWeldazaCheckStateSubTask {
        string currentState = "xp: {0} - level: {1}";
        string expectedState = "level: {0}  - xp: {1} - minXp: {2} - maxXp: {3}";
        public CheckUserLevelSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override string CheckTaskName { 
            get {
                return "CheckUserLevel";
            }   
        }
        protected override bool CheckState()
        {
            var playerFacade = AbstractFacade<PlayerFacade>.Instance;
            // The defaults disable each check: xp -1 skips the exact match, minXp 0 and maxXp
            // int.MaxValue leave the range open, and a null level skips the level match.
            var xp = TryGetParameterValue<int>("xp", -1);
            var minXp = TryGetParameterValue<int>("minXp", 0);
            var maxXp = TryGetParameterValue<int>("maxXp", int.MaxValue);
            var level = TryGetParameterValue<int?>("level", null);
            
            expectedState = string.Format(expectedState, level, xp, minXp, maxXp);
            var currentXp = playerFacade.GetUserXp();
            var currentLevel = playerFacade.GetUserLevel();
            currentState = string.Format(currentState, currentXp, currentLevel);
            var success = true;
            if(xp >= 0 && currentXp != xp) {
                success = false;
            }
            // minXp is inclusive and maxXp exclusive: with minXp 100 and maxXp 200, an XP of 199
            // passes and 200 fails.
            if(currentXp < minXp || currentXp >= maxXp) {
                success = false;
            }
            if(level != null) {
                // A level of zero or below is treated like an absent one.
                if(level > 0 && currentLevel != level) {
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
