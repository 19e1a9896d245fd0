/*
 * Finds the BackgroundFader under the given camera and updates it with two required colors from
 * the parameters, then yields one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Utils;
using UnityEngine;

namespace Game.Tasks
{
	public class SetBackgroundFaderColorsSubTask : AbstractSubTask
	{
        public SetBackgroundFaderColorsSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
		{
			var camera = GetParameterValue<Camera>("camera");
            var color1 = GetParameterValue<Color>("color1");
			var color2 = GetParameterValue<Color>("color2");
			// GetComponentInChildren also checks the camera's own object and returns only the
			// first fader it finds.
			var fader = camera.gameObject.GetComponentInChildren<BackgroundFader>();
			fader.UpdateColor(color1, color2);
        	yield return null;
		}
	}
}
