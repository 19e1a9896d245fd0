/*
 * Gives one static entry point to the player's base-building data and to the base map shown in the
 * scene. Data queries read Player.Instance.Base afresh on each call. Map queries search the scene
 * for the BaseBuildingMapController each time, so they act on whichever map currently exists.
 * Counting and lookup methods filter the base's spots and patches with LINQ, and the listener
 * methods subscribe callbacks to the base's events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Base;
using Game.Data.Player.Base;
using Game.PlayerData;
using UnityEngine;

namespace Game.Facades
{
    public class BaseFacade : AbstractFacade<BaseFacade>
    {
        private PlayerBase Base
        {
            get { return Player.Instance.Base; }
        }

        private BaseBuildingMapController MapController
        {
            // The scene search runs on every access. AreTooltipsEnabled and BaseBuildingState
            // return false or null when no map is present, while the other map methods require
            // one.
            get { return UnityEngine.Object.FindObjectOfType<BaseBuildingMapController>(); }
        }

        public Lot GetLot(string lotId)
        {
            return Base.GetLot(lotId);
        }

        public Patch GetPatch(string patchId)
        {
            return Base.GetPatch(patchId);
        }

        public IEnumerable<Patch> GetPatches()
        {
            return Base.GetPatches();
        }

        public Spot GetSpot(string spotId)
        {
            return Base.GetSpot(spotId);
        }

        public IEnumerable<Spot> GetSpots()
        {
            return Base.GetSpots();
        }

        public Spot GetSpotWithBlueprint(string blueprintId)
        {
            // Returns the first spot whose BlueprintId matches, or null when none does.
            return Base.GetSpots().FirstOrDefault(spot => spot.BlueprintId == blueprintId);
        }

        public void ActivateLot(string lotId)
        {
            Base.GetLot(lotId).Activate();
        }

        public int GetLotRequieredLevel(string lotId)
        {
            return Base.GetLot(lotId).RequiredLevel;
        }

        public int GetPlacedModelsCount()
        {
            return Base.GetSpots().Count(spot => spot.IsProductive);
        }

        public int GetActiveExtraPatchesCount()
        {
            // Only active patches that have a Cost are counted, so patches with a null Cost never
            // add to the total.
            return Base.GetPatches().Count(patch => patch.IsActive && patch.Cost != null);
        }

        public bool HasAvailablePatchToBuy()
        {
            // True when some patch lies in an active lot but is itself neither active nor locked.
            return Base.GetPatches().Any(patch => patch.Lot.IsActive && !patch.IsActive && !patch.IsLocked);
        }

        public int InactiveSpotsCount()
        {
            // Counts spots that are idle and not locked; a locked idle spot is left out.
            return Base.GetSpots().Count(spot => spot.IsIdle && !spot.IsLocked);
        }

        public void AddPatchActivatedListener(Action onPatchActivated)
        {
            Base.PatchActivated += onPatchActivated;
        }

        public void AddPlacedModelsChangedListener(Action onPlacedModelsChanged)
        {
            Base.PlacedModelsChanged += onPlacedModelsChanged;
        }

        public bool AreTooltipsEnabled()
        {
            return MapController != null && MapController.TooltipsEnabled;
        }

        public string BaseBuildingState()
        {
            return MapController == null ? null : MapController.SelectionState;
        }

        public BaseSpotController GetSpotController(string spotId)
        {
            var spot = GetSpot(spotId);
            // Walks the controller tree lot, then patch, then spot, using the ids held by the
            // spot's own patch and lot. The spot must exist and the map must be loaded.
            return MapController.GetLotController(spot.Patch.Lot.Id).GetPatchController(spot.Patch.Id).GetSpotController(spotId);
        }

        public void MapFocus(Vector2 target, float duration, Action onFocusFinish)
        {
            MapController.FocusTo(target, duration, onFocusFinish);
        }

        public void ScrollToSpot(string lotId, string patchId, string spotId, Action onScrollFinish, float duration, bool forceXToZero)
        {
            MapController.ScrollToSpot(lotId, patchId, spotId, onScrollFinish, duration, forceXToZero);
        }
    }
}
