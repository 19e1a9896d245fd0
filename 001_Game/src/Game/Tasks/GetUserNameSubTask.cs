/*
 * Writes the player profile's name to "output", replacing a null name with the literal text
 * "[NULL]".
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.PlayerData;
using Game.Facades;

namespace Game.Tasks
{
	public class GetUserNameSubTask : AbstractSubTask 
	{
		public GetUserNameSubTask( Dictionary<string, ITaskParameter> parameters ) : base(parameters) {}

		public override bool AtOnce() { return true; }

		public override System.Collections.IEnumerator Update()
		{
			// A null profile makes the Name read below throw.
			PlayerProfile profile = PlayerFacade.Instance.GetProfile();
			string name = profile.Name;

			SetParameterValue("output", name != null ? name : "[NULL]");
			yield return null;
		}
	}
}
