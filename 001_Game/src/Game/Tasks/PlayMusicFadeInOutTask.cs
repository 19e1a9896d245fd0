/*
 * Hands the fade settings to the MusicManager's fade-in-and-out playback and yields one frame
 * without waiting for it. Each duration defaults to 1 second and minVolume to 0.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Sound;


namespace Game.Tasks
{
	public class PlayMusicFadeInOutTask : AbstractSubTask
	{
		public PlayMusicFadeInOutTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}
	
		public override bool AtOnce() { return true; }

		public override IEnumerator Update()
		{
			float minVolume =  TryGetParameterValue("minVolume", 0f);
			float durationOut =  TryGetParameterValue("durationOut", 1f);
			float durationIn =  TryGetParameterValue("durationIn", 1f);
			float silenceDuration =  TryGetParameterValue("silenceDuration", 1f);

			// The arguments go in the order out, silence, in, which differs from the order the
			// parameters are read.
			MonoBehaviourSingleton<MusicManager>.Instance.PlayMusicFadeInAndOut(minVolume,durationOut,silenceDuration, durationIn);

			yield return null;
		}
	}
}
