/*
 * Scrolls the base-building map controller to a lot and an optional patch over the given duration.
 * It keeps the coroutine alive for that duration, timed with Time.time from the start of Update.
 */
using System.Collections;
using System.Collections.Generic;

using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;

using UnityEngine;

using Game.Base;
using Game.Logic;

namespace Game.Tasks
{
    public class ScrollBaseSubTask : AbstractSubTask
    {
        public ScrollBaseSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            float startTime = Time.time;
            BaseBuildingMapController mapScroll = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().MapController;
            string targetLot = GetParameterValue<string>("lotNumber");
            string targetPatch = TryGetParameterValue("patchNumber", string.Empty);
            float duration = GetParameterValue<float>("duration");
            bool forceXToZero = TryGetParameterValue<bool>("forceXToZero", false);
            mapScroll.ScrollToPatch(targetLot, targetPatch, null, duration, forceXToZero);
            // The wait is timed and does not depend on when the scroll itself finishes. Example:
            // duration 1.5 keeps yielding until more than 1.5 s have passed, and duration 0 still
            // yields once.
            while (Time.time - startTime <= duration)
            {
                yield return null;
            }
        }
    }
}
