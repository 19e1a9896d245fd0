/*
 * Plays a UI sound effect at the given volume (default 1) through the SoundManager. It uses the
 * "clip" parameter when set and otherwise loads a clip by name from Resources.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Garvotor.Tasks;
using Garvotor.Sound;
using Garvotor.Utils;
using Game.Utils;



namespace Game.Tasks
{
	public class PlayFxSubTask : AbstractSubTask
	{
		public PlayFxSubTask(Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter> parameters) : base(parameters) {}
		
		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			AudioClip clip = TryGetParameterValue<AudioClip>("clip", null);
			string audioName = TryGetParameterValue<string>("audioName", string.Empty);
			float audioVolume = TryGetParameterValue<float>("audioVolume", 1f);

			if (clip == null)
			{
				if (audioName != string.Empty)
				{
					// For audioName "click" the path is "AudioClips/Fx/click". With no clip and an
					// empty name, nothing plays.
					string audioPath = string.Format("{0}{1}", "AudioClips/Fx/", audioName);

					MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>(audioPath), audioVolume);
				}
			}
			else
			{
				MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(clip, audioVolume);
			}

			yield return null;
		}
	}
}
