/*
 * Reads the required enabled flag and forwards it to SetCameraEnabled on the camera obtained from
 * the gameplay facade, then yields a single frame. Nothing is stored on the task.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;

using Game.Facades;
using Game.Map;
using Game.Logic;

using JetBrains.Annotations;

namespace Game.Tasks
{
	[UsedImplicitly]
    public class SetCameraEnabledSubTask : AbstractSubTask
    {
        public SetCameraEnabledSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
			var enabled = GetParameterValue<bool>("enabled");
			AbstractFacade<GameplayFacade>.Instance.GetCamera().SetCameraEnabled(enabled);

            yield return null;
        }
    }
}
