/*
 * Step that places starting items using two parallel arrays, one of blueprint ids and one of spot
 * ids, taking one pair per placement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Base;
using Game.Facades;
using Game.PlayerData;
using Game.Utils.Collections;

namespace Game.Tasks.Base
{
    public class PlaceInitialItemsSubTask : AbstractSubTask
    {
        public PlaceInitialItemsSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            var blueprints = GetParameterValue<string[]>("blueprints");
            var spots = GetParameterValue<string[]>("spots");
            var inventoryFacade = AbstractFacade<InventoryFacade>.Instance;
            // Blueprints missing from the inventory are dropped before pairing, so later
            // blueprints move onto earlier spots. For example, blueprints [a,b,c] with b missing
            // and spots [s1,s2,s3] place a in s1 and c in s2. Zip stops at the shorter sequence,
            // so extra entries go unused.
            blueprints
                .Where(bpId => inventoryFacade.GetItemByBlueprintId(bpId) != null)
                .Zip(spots, (bpId, spotId) => new System.Tuple<string, string>(bpId, spotId))
                .ForEach(t => PlaceItem(t.Item1, t.Item2));
            yield return null;
        }

        private void PlaceItem(string blueprintId, string spotId)
        {
            // The item is looked up again by blueprint id, because only the id is passed in.
            var inventoryItem = AbstractFacade<InventoryFacade>.Instance.GetItemByBlueprintId(blueprintId);
            var spotController = AbstractFacade<BaseFacade>.Instance.GetSpotController(spotId);
            spotController.PlaceItem(inventoryItem);
        }
    }
}
