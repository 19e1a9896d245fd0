/*
 * Root of the player's base tree of lots, patches and spots, parsed from JSON. It flattens the
 * tree for lookups by id and re-raises child events: any patch activation as PatchActivated, and
 * any spot placement or removal as PlacedModelsChanged. ListenChanges subscribes object by object,
 * so it covers only the objects present when it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace Game.Data.Player.Base
{
    public class PlayerBase
    {
        private List<Lot> _lots = new List<Lot>();

        public event Action PatchActivated;
        public event Action PlacedModelsChanged;

        public PlayerBase(JSONNode data, Action onPlacedModelsChanged)
        {
            foreach (JSONNode lot in data["lots"].AsArray ?? new JSONArray())
            {
                _lots.Add(new Lot(lot));
            }
            // The caller's callback becomes an ordinary PlacedModelsChanged subscriber.
            PlacedModelsChanged += onPlacedModelsChanged;
            ListenChanges();
        }

        public IEnumerable<Patch> GetPatches()
        {
            // Lazy query evaluated on each enumeration, so it follows whatever list _lots holds at
            // that moment.
            return _lots.SelectMany(lot => lot.Patches);
        }

        public IEnumerable<Spot> GetSpots()
        {
            return GetPatches().SelectMany(patch => patch.Spots);
        }

        public Lot GetLot(string lotId)
        {
            return _lots.FirstOrDefault(lot => lot.Id == lotId);
        }

        public Patch GetPatch(string patchId)
        {
            // Linear scans that return null when no id matches; with duplicate ids, the first in
            // lot order wins.
            return GetPatches().FirstOrDefault(patch => patch.Id == patchId);
        }

        public Spot GetSpot(string spotId)
        {
            return GetSpots().FirstOrDefault(spot => spot.Id == spotId);
        }

        public List<string> GetLotIdsOrderByNumber()
        {
            // OrderBy is stable, so lots with equal numbers keep their list order.
            return _lots.OrderBy(lot => lot.Number).Select(lot => lot.Id).ToList();
        }

        private void NotifyPlacedModelsChanged()
        {
            if (PlacedModelsChanged != null)
                PlacedModelsChanged();
        }

        public void CopyDataFrom(PlayerBase other)
        {
            // Takes the other base's list and Lot objects rather than copying them, then
            // subscribes to them; handlers the other base already attached stay on those objects,
            // so their events reach both bases.
            _lots = other._lots;
            ListenChanges();
        }

        public void ClearAll()
        {
            // Replaces the list without unsubscribing; the old objects are simply no longer
            // reachable from this base.
            _lots = new List<Lot>();
        }

        private void ListenChanges()
        {
            foreach (var patch in GetPatches())
            {
                // The forwarded event drops the sender, so listeners learn only that some patch
                // was activated.
                patch.activated += (sender, args) =>
                {
                    if (PatchActivated != null)
                        PatchActivated();
                };
            }
            foreach (var spot in GetSpots())
            {
                spot.placedItem += (sender, args) => NotifyPlacedModelsChanged();
                spot.removedItem += (sender, args) => NotifyPlacedModelsChanged();
            }
        }
    }
}
