/*
 * Step that takes the first inventory item with a positive quantity and places it in the named
 * spot. It places the item both on the spot controller and in the base-building game state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;
using Game.Logic;
using UnityEngine;

namespace Game.Tasks.Base
{
    public class PlaceAnyItemInSpotSubTask : AbstractSubTask
    {
        public PlaceAnyItemInSpotSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            var spotId = GetParameterValue<string>("spotId");
            var anyInventoryItem =
                AbstractFacade<InventoryFacade>.Instance.GetItems().FirstOrDefault(item => item.Quantity > 0);
            if (anyInventoryItem != null)
            {
                var target = AbstractFacade<BaseFacade>.Instance.GetSpotController(spotId);
                // The item goes on the controller first, then the game state is told by blueprint
                // id.
                target.PlaceItem(anyInventoryItem);
                GameLogic.Instance.GetGameStateBaseBuilding().PlaceItem(anyInventoryItem.BlueprintId, target);
            }
            else
            {
                // With no placeable item, the step logs an error and still completes.
                Debug.LogError("Can not find any inventory item to place");
            }

            yield return null;
        }
    }
}
