/*
 * Splits the comma-separated "filters" parameter and enables each piece as an input tag on the
 * InputManager singleton.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Inputs;

namespace Game.Tasks
{
	public class EnableInputTagSubTask : AbstractSubTask 
	{
		public EnableInputTagSubTask( Dictionary<string, ITaskParameter> parameters ) : base(parameters) {}
	
		public override bool AtOnce()
		{
			return true; 
		}

		public override IEnumerator Update()
		{
			string filtersString = GetParameterValue<string>("filters");
			// Pieces are not trimmed, so "a, b" enables "a" and " b". An empty string yields one
			// empty tag.
			List<string> filtersList = filtersString.Split(',').ToList();
			InputManager inputManager = MonoBehaviourSingleton<InputManager>.Instance;
			filtersList.ForEach(filter => inputManager.EnableTag(filter));
			yield return null;
		}

	}
}
