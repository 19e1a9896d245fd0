/*
 * Tracks the music channels currently playing, keyed by clip name, on top of SoundManager.
 * PlayMusic reuses a channel already playing the same clip and can fade out and forget every other
 * track. It can also start a new clip at another track's playback position. The stop methods fade
 * channels out and drop them from the map, and a coroutine can dip every tracked channel's volume
 * and restore it.
 */
using Garvotor.Sound;
using Garvotor.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Sound
{
    public class MusicManager : MonoBehaviourSingleton<MusicManager>
    {
        Dictionary<string, SoundChannel> playingSoundChannels;

        protected override void Initialize()
        {
            playingSoundChannels = new Dictionary<string, SoundChannel>();
        }

        public void StopAllMusic(float fadeTime = 2.0f)
        {
            foreach (SoundChannel channel in playingSoundChannels.Values)
            {
                channel.FadeOut(fadeTime);
            }
            // Replaced channels are still fading out, but they are no longer tracked, so later
            // volume changes skip them.
            playingSoundChannels = new Dictionary<string, SoundChannel>();
        }


        /// <summary>
        /// Does nothing when no track is stored under audioClipName. The break leaves the loop
        /// right after Remove, before the enumerator would fail on the changed dictionary.
        /// </summary>
        public void StopMusic(string audioClipName, float fadeTime = 2.0f)
        {
            foreach (string key in playingSoundChannels.Keys)
            {
                if (key == audioClipName)
                {
                    SoundChannel channel = this.playingSoundChannels[key];
                    channel.FadeOut(fadeTime);
                    playingSoundChannels.Remove(key);
                    break;
                }
            }
        }


        public void PlayMusic(AudioClip audioClip, bool shutAllOthers, float volume = 1f, bool keepProgress = true, float fadeTime = 2f)
        {
            if (!audioClip) {
                return;
            }
            SoundChannel currentClip = null;
            // With keepProgress, this ends up as the ProgressTime of the last other live channel
            // enumerated, and Dictionary enumeration order is unspecified when several are
            // playing.
            float fadeOutClip = 0f;
            foreach (string key in playingSoundChannels.Keys)
            {
                SoundChannel playingClip = playingSoundChannels[key];
                if (playingClip && playingClip.AudioClip == audioClip)
                {
                    // This clip is already playing, switch to new volume
                    currentClip = playingClip;
                    currentClip.StopAllFades(volume);
                    // Clearing audioClip signals that no new channel is needed. StopAllFades
                    // applies the volume instead of a fade-in.
                    audioClip = null;
                }
                else if (playingClip)
                {
                    if (keepProgress) {
                        fadeOutClip = playingClip.ProgressTime;
                    }
                    if (shutAllOthers)
                    {
                        playingClip.FadeOut(fadeTime);
                    }
                }

            }
            if (shutAllOthers)
            {
                // Rebuilds the map with only the reused channel, so tracks faded out above are
                // forgotten.
                playingSoundChannels = new Dictionary<string, SoundChannel>();
                if (currentClip != null) {
                    playingSoundChannels.Add(currentClip.AudioClip.name, currentClip);
                }
            }
            if (currentClip == null && audioClip)
            {
                // Wraps the start position into the new clip's length. Example: 95 seconds of
                // progress on a 40-second clip gives 15 seconds.
                while (fadeOutClip > audioClip.length) {
                    fadeOutClip -= audioClip.length;
                }

                currentClip = SoundManager.Instance.PlayMusicSound(audioClip, volume, fadeOutClip);
                // If SoundManager returns no channel, the map stays unchanged.
                if (currentClip) {
                    currentClip.FadeIn(fadeTime);
                    playingSoundChannels[audioClip.name] = currentClip;
                }
            }
        }

        public void SetMusicVolume(float volume)
        {
            foreach (SoundChannel channel in playingSoundChannels.Values)
            {
                channel.SetVolume(volume);
            }
        }

        public void PlayMusicFadeInAndOut(float minVolume, float durationOut, float silenceDuration, float durationIn)
        {
            StartCoroutine(PlayMusicFadeInAndOutCorutine(minVolume, durationOut, silenceDuration, durationIn));
        }

        /// <summary>
        /// Ramps the volume from 1 to minVolume over durationOut, waits silenceDuration, then ramps
        /// back until within 0.05 of 1 and sets exactly 1. The ramps use Time.unscaledDeltaTime,
        /// while the wait uses WaitForSeconds, which follows Time.timeScale.
        /// </summary>
        IEnumerator PlayMusicFadeInAndOutCorutine(float minVolume, float durationOut, float silenceDuration, float durationIn)
        {
            float maxVolume = 1f;
            float currentVolume = maxVolume;
            float currentTime = 0;

            while (currentVolume > minVolume)
            {
                currentTime += Time.unscaledDeltaTime;
                currentVolume = Mathf.Lerp(maxVolume, minVolume, currentTime / durationOut);
                SetMusicVolume(currentVolume);
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(silenceDuration);

            currentTime = 0;
            while (Mathf.Abs(currentVolume - maxVolume) > 0.05)
            {
                currentTime += Time.unscaledDeltaTime;
                currentVolume = Mathf.Lerp(minVolume, maxVolume, currentTime / durationIn);
                SetMusicVolume(currentVolume);
                yield return new WaitForEndOfFrame();
            }
            SetMusicVolume(maxVolume);
        }
    }
}
