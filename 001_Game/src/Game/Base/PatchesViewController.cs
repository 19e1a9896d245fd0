/*
 * Initializes each PatchController in list order with the lot patch at the same index, then waits
 * on every controller's IsInitialized in parallel. Each wait ends on success or after 30 seconds,
 * with the timeout error swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Game.Base
{
    public class PatchesViewController : MonoBehaviour
    {
        public Color LockedColor = new Color(173 / 255f, 173 / 255f, 173 / 255f, 1.0f);
        public Color InactiveColor = new Color(244 / 255f, 244 / 255f, 244 / 255f, 1.0f);
        public List<PatchController> PatchesControllers;

        public void InitPatches(
            List<Data.Player.Base.Patch> lotPatches,
            Action<BaseSpotController> onSpotTap,
            bool isActiveLot,
            Material lockedMaterial,
            Material normalMaterial)
        {
            // i advances once per controller, so lotPatches needs at least as many entries as
            // PatchesControllers. For example, three controllers receive lotPatches[0], [1] and
            // [2].
            int i = 0;
            PatchesControllers
                .ToObservable()
                .Do(patch => patch.Init(lotPatches[i++], onSpotTap, isActiveLot, lockedMaterial, normalMaterial, LockedColor, InactiveColor))
                .SelectMany(WaitUntilPatchInitialized)
                .Subscribe();
        }

        private static IObservable<Unit> WaitUntilPatchInitialized(PatchController patch)
        {
            // ToObservable(false) emits once, when the condition first holds. Patches that never
            // show as active keep IsInitialized false and so end here by the 30-second timeout.
            return new WaitUntil(patch.IsInitialized)
                .ToObservable(false)
                .Timeout(TimeSpan.FromSeconds(30))
                .Catch((Exception _) => Observable.ReturnUnit());
        }
    }
}
