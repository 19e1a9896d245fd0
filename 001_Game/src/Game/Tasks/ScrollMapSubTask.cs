/*
 * Scrolls a map controller to an island and stage over a set duration, then waits out that
 * duration by Time.time. The controller comes from the mapController parameter. If that is absent,
 * it comes from the game logic's main state and then from its island-map state.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;

using UnityEngine;

using Game.Map;
using Game.Logic;
using Game.Logic.Map;

namespace Game.Tasks
{
    public class ScrollMapSubTask : AbstractSubTask
    {
        public ScrollMapSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            float startTime = Time.time;
            IMapController mapController = TryGetParameterValue<IMapController>("mapController", null);
            // Both states are checked in turn, so when both exist the island-map controller wins
            // because it is assigned last.
            if (mapController == null)
            {
                if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain() != null)
                {
                    mapController = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().MapController;
                }

                if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateIslandMap() != null)
                {
                    mapController = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateIslandMap().MapController;
                }
            }

            int targetIslandNumber = GetParameterValue<int>("islandNumber");
            // Stage falls back to 1, while island number and duration are read with
            // GetParameterValue and no fallback.
            int targetStageNumber = TryGetParameterValue<int>("stageNumber", 1);
            float duration = GetParameterValue<float>("duration");
            bool forceXToZero = TryGetParameterValue<bool>("forceXToZero", false);
            mapController.ScrollToStage(targetIslandNumber, targetStageNumber, duration, forceXToZero);
            // Example: duration 2 keeps the task alive until just over 2 s after Update began,
            // however long the scroll really takes.
            while (Time.time - startTime <= duration)
            {
                yield return null;
            }
        }
    }

}
