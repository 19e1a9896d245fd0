/*
 * Reads a music name, volume, keep-progress flag and fade time from the task parameters. It loads
 * the named clip from the Resources folder under AudioClips/Music and hands it to the music
 * manager singleton, then yields a single frame.
 */
using System.Collections;
using System.Collections.Generic;

using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;

using UnityEngine;

using Game.Sound;
using Game.Utils;

namespace Game.Tasks
{
	public class PlayMusicSubTask : AbstractSubTask
	{
		public PlayMusicSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			string audioName = TryGetParameterValue("audioName", string.Empty);
            float audioVolume = TryGetParameterValue<float>("audioVolume", 1.0f);
            bool keepProgress = TryGetParameterValue<bool>("keepProgress", true);
            float fadeTime = TryGetParameterValue<float>("fadeTime", 2.0f);			

            // An empty name, which is also the fallback passed above, skips both the load and the
            // playback call, so the task only yields.
            if (audioName != string.Empty)
            {
				AudioClip audioClip = Resources.Load<AudioClip>("AudioClips/Music/" + audioName);
				MusicManager.Instance.PlayMusic(audioClip, true, audioVolume, keepProgress, fadeTime);
            }

			yield return null;
		}
	}
}
