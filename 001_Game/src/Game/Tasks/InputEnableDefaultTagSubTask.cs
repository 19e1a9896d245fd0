/*
 * Turns the InputManager's default input tag on or off according to the required "enable"
 * parameter, then yields one frame.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Inputs;

namespace Game.Tasks
{
	public class InputEnableDefaultTagSubTask : AbstractSubTask
	{
		public InputEnableDefaultTagSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

		public override bool AtOnce() { return true; }

		public override System.Collections.IEnumerator Update()
		{
			bool isEnabled = GetParameterValue<bool>("enable");
			MonoBehaviourSingleton<InputManager>.Instance.SetDefaultTagEnabled(isEnabled);

			yield return null;
		}
	}
}
