/*
 * Zooms every existing map controller to a ratio over a duration and keeps the task running until
 * that duration has passed. The required "zoomRatio" and "duration" are passed to ZoomTo on the
 * main map, island map and base-building controllers. Each controller is used only when its game
 * state is non-null, so all maps that exist zoom together.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using UnityEngine;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class ZoomMapSubTask : AbstractSubTask
    {
        public ZoomMapSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            // Start time is taken before any work, so the wait below counts from the moment the
            // task began.
            float startTime = Time.time;

            float targetZoomRatio = GetParameterValue<float>("zoomRatio");
            float duration = GetParameterValue<float>("duration");

            GameStateMap gameStateMain = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain();
            if (gameStateMain != null)
            {
                Game.Map.MapController map = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().MapController;
                map.ZoomTo(targetZoomRatio, duration);
            }

            GameStateIslandMap gameStateIslandMap = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateIslandMap();
            if (gameStateIslandMap != null)
            {
                Game.Map.IslandMapController map = gameStateIslandMap.MapController;
                map.ZoomTo(targetZoomRatio, duration);
            }

            GameStateBaseBuilding gameStateBase = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
            if (gameStateBase != null)
            {
                Game.Base.BaseBuildingMapController map = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().MapController;
                map.ZoomTo(targetZoomRatio, duration);
            }

            // The task waits on its own clock rather than on the controllers. A duration of 0.5
            // keeps it running for 0.5 seconds of Time.time, plus one frame from the <= check.
            while (Time.time - startTime <= duration)
            {
                yield return null;
            }
        }
    }
}
