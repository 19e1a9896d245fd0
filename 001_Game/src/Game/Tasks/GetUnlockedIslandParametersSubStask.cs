/*
 * Finds the activated island with the highest number. It writes that island's number, its stage
 * count, its id, and an object array holding its id to task parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;

namespace Game.Tasks
{
	public class GetUnlockedIslandParametersSubStask : AbstractSubTask 
	{
		public GetUnlockedIslandParametersSubStask( Dictionary<string, ITaskParameter> parameters ) : base(parameters) {}

		public override System.Collections.IEnumerator Update()
		{
            // Max throws InvalidOperationException when no island is activated.
            int lastActivatedIslandNumber = MapFacade.Instance.GetIslands().Where(island => island.IsActivated).Max(island => island.Number);

			// If several islands share that number, First returns the earliest one in the list.
			var lastIsland = MapFacade.Instance.GetIslands().First(island => island.Number == lastActivatedIslandNumber);
			if(lastIsland != null)
			{
				TrySetParameterValue("island", lastIsland.Number);
				TrySetParameterValue("lastStageNumber", lastIsland.Stages.Count);
				TrySetParameterValue("replaceIslandId", new object[] { lastIsland.Id });
				TrySetParameterValue("audioIslandId", lastIsland.Id);
			}

			yield return null;
		}
	}
}
