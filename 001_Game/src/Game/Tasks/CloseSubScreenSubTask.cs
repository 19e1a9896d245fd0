/*
 * Asks the UIManager singleton for the active screen named BaseBuildingScreen and casts it with
 * as, so a screen of another type gives null, then finishes after one yield.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.UI;
using Garvotor.Utils;
using Garvotor.UI;

namespace Game.Tasks
{
    public class CloseSubScreenSubTask : AbstractSubTask
    {
        public CloseSubScreenSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }
        public override IEnumerator Update()
        {
            var baseBuildingScreen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen("BaseBuildingScreen") as BaseBuildingScreen;
            yield return null;
        }   
    }
}
