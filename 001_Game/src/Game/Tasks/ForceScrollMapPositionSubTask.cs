/*
 * Moves the main game state's map controller to the given x and y position in one call, with
 * either coordinate defaulting to 0 when absent, then yields one frame.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using JetBrains.Annotations;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;


using Garvotor.Utils;
using Game.Logic;
using Game.Map;

namespace Game.Tasks
{
    public class ForceScrollMapPositionSubTask : AbstractSubTask
    {
        public ForceScrollMapPositionSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters){ }
        public override bool AtOnce() { return false; }
        public override IEnumerator Update()
        {
            MapController mapScroll = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().MapController;

            float xPos = TryGetParameterValue("xPos", 0f);
            float yPos = TryGetParameterValue("yPos", 0f);

            // The values go straight to SetMapPosition with no clamping here.
            mapScroll.SetMapPosition(xPos, yPos);

            yield return null;
        }
    }
}
