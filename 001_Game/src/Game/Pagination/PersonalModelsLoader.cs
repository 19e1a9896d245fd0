/*
 * Loads the player's personal models in a coroutine and reports the outcome through an
 * AsyncResult<bool>. It fetches one page of inventory items, asks for the blueprint definitions
 * matching each item's id and version, and keeps only the items whose blueprint id came back. It
 * sends an analytics event for each item that has no match, copies display names onto the kept
 * items, and hands the items and the page to the inventory facade. When a step fails, its error
 * code and message are copied into the result, which is then filled with false. An empty page
 * skips the blueprint request and only stores the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Utils;
using Game.Blueprints;
using Game.Facades;
using Game.GameData;
using Game.Metrics;
using Game.PlayerData;
using Game.Utils;
using System.Linq;

namespace Game.Pagination
{
	public static class PersonalModelsLoader
	{
		/// <summary>
		/// Returns at once; the result is filled when the coroutine started on the shared runner
		/// finishes.
		/// </summary>
		public static AsyncResult<bool> GetModels()
		{
			AsyncResult<bool> result = new AsyncResult<bool>();
			MonoBehaviourSingleton<CoroutineRunner>.Instance.StartCoroutine(GetModels(result));
			return result;
		}

		private static IEnumerator GetModels(AsyncResult<bool> result)
		{
      InventoryFacade inventoryFacade = AbstractFacade<InventoryFacade>.Instance;
			AsyncResult<Page<PersonalInventoryItem>> getUserModels = GetUserModels();
			yield return getUserModels;
			if (getUserModels.Success)
			{
				Page<PersonalInventoryItem> currentPage = getUserModels.Data;
				// An empty page is still stored as the facade's current page, but no blueprint
				// lookup is made.
				if (currentPage.GetTotalItems() == 0)
				{
					AbstractFacade<InventoryFacade>.Instance.SetPaginationCurrentPage(currentPage);
					result.FillData(true);
					yield break;
				}

				// Pairs each item's blueprint id with its version, for example ("a", 2), as the
				// keys for the blueprint request.
				var userModelIdentifiers = currentPage.Items.Select(model => new Tuple<string, int>(model.BlueprintId,
                    model.BlueprintVersion)).ToList();
				AsyncResult<List<BlueprintDefinition>> personalBlueprints = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetPersonalBlueprints(userModelIdentifiers);
				yield return personalBlueprints;
				if (personalBlueprints.Success)
				{
					List<PersonalInventoryItem> sameModels = GetSameModels(currentPage.Items, personalBlueprints.Data);
          SetModelsDisplayNames(sameModels, personalBlueprints.Data);
					// The page stored next still holds every fetched item, including any that the
					// filter dropped.
					inventoryFacade.AddLoadedPersonalItems(sameModels);
          inventoryFacade.SetPaginationCurrentPage(currentPage);
          result.FillData(true);
				}
				else
				{
					result.SetError(personalBlueprints.ErrorCode, personalBlueprints.ErrorMessage);
					result.FillData(false);
				}
			}
			else
			{
				result.SetError(getUserModels.ErrorCode, getUserModels.ErrorMessage);
				result.FillData(false);
			}
		}

    /// <summary>
    /// Wraps the callback-based command in an AsyncResult: the success callback fills it with the
    /// page, and the error callback records the code and message.
    /// </summary>
    private static AsyncResult<Page<PersonalInventoryItem>> GetUserModels()
	{
		AsyncResult<Page<PersonalInventoryItem>> result = new AsyncResult<Page<PersonalInventoryItem>>();

			GameInstances.commandsManager.GetUserModels((items) =>
			{
				result.FillData(items);
			},(code, message) =>
			{
				result.SetError(code, message);
			});
		return result;
	}

    /// <summary>
    /// Matches by blueprint id only, not by version, and keeps the input order. For example, items
    /// A and B with a definition only for A give [A] and one pagination-error event for B.
    /// </summary>
    private static List<PersonalInventoryItem> GetSameModels(List<PersonalInventoryItem> inventoryItems,
        List<BlueprintDefinition> personalBlueprintsData)
    {
      List<PersonalInventoryItem> result = new List<PersonalInventoryItem>();

      foreach (var item in inventoryItems)
      {
        if (personalBlueprintsData.Exists(blueprint => blueprint.Id == item.BlueprintId))
        {
          result.Add(item);
        }
        else
        {
          MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(
              MetricEvents.EVENT_NAV_PAGINATION_ERROR, MetricsDataGenerator.DataForPaginationError(item.BlueprintId, item.BlueprintVersion));
        }
      }

      return result;
    }

    /// <summary>
    /// Find uses the same id test that GetSameModels already passed for every item here, so each
    /// lookup finds a definition.
    /// </summary>
    private static void SetModelsDisplayNames(List<PersonalInventoryItem> inventoryItems,
        List<BlueprintDefinition> personalBlueprints)
    {
      foreach (var model in inventoryItems)
      {
        BlueprintDefinition blueprintDefinition = personalBlueprints.Find(bpDef => bpDef.Id == model.BlueprintId);
        model.DisplayName = blueprintDefinition.DisplayName;
      }
    }
    }
}
