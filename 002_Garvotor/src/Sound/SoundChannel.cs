/*
 * Wraps one AudioSource that a pool hands out to play a single clip at a time, either as a
 * one-shot or looping, in 2D or positioned in 3D. Each Play method reactivates the GameObject and
 * resets pitch, loop, mixer group and fade state before starting playback. While the object is
 * active, Update advances any fade by unscaled time. Once the source stops playing, Update calls
 * Stop, which clears the clip and deactivates the object so Available reports it free again.
 * FadeIn, FadeOut and StopAllFades only set up state that Update then drives frame by frame.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Garvotor.Sound
{
    public class SoundChannel : MonoBehaviour
    {
        /// <summary>
        /// Created in Awake, and every other member reads it, so the component must have woken
        /// before any Play call.
        /// </summary>
        private AudioSource source;
        private AudioClip audioClip;
        private SoundChannelState state;
        /// <summary>
        /// Seconds since the current state began, counted in unscaled time and reset by each Play
        /// and fade call.
        /// </summary>
        private float stateTime;
        private float fadeFrom;
        private float fadeTo;
        private float fadeTime;

        /// <summary>
        /// True whenever the source is not playing, which includes a stopped, inactive channel; the
        /// pool uses this to pick a channel to reuse.
        /// </summary>
        public bool Available { get { return !source.isPlaying; } }
        public AudioClip AudioClip { get { return audioClip; } }

        public void Awake()
        {
            source = gameObject.AddComponent<AudioSource>();
        }

        public float ProgressTime { get { return source.time; } }

        public void Play2dAudioClip(AudioClip audioClip, AudioMixerGroup audioGroup, float volume = 1f)
        {
            gameObject.SetActive(true);
            source.spatialBlend = 0f;
            source.outputAudioMixerGroup = audioGroup;
            source.loop = false;
            source.volume = volume;
            source.pitch = 1f;
            state = SoundChannelState.Normal;
            stateTime = 0;
            this.audioClip = audioClip;
            // PlayOneShot leaves source.clip unset, so the audioClip field is the record of what
            // is playing.
            source.PlayOneShot(audioClip);
        }

        public void Play2dLoopingAudioClip(AudioClip audioClip, AudioMixerGroup audioGroup, float volume = 1f, float progress = 0f)
        {
            gameObject.SetActive(true);
            source.spatialBlend = 0f;
            source.outputAudioMixerGroup = audioGroup;
            source.loop = true;
            source.volume = volume;
            source.pitch = 1f;
            source.clip = audioClip;
            state = SoundChannelState.Normal;
            stateTime = 0;
            this.audioClip = audioClip;
            // Seeking before Play lets a looping track resume from a saved position; for instance,
            // a progress of 12.5 starts 12.5 seconds in.
            source.time = progress;
            source.Play();
        }

        public void Play3dAudioClip(AudioClip audioClip, AudioMixerGroup audioGroup, float minDistance, float maxDistance, float volume = 1f)
        {
            gameObject.SetActive(true);
            source.spatialBlend = 1f;
            source.outputAudioMixerGroup = audioGroup;
            source.loop = false;
            source.volume = volume;
            source.pitch = 1f;
            source.minDistance = minDistance;
            source.maxDistance = maxDistance;
            state = SoundChannelState.Normal;
            stateTime = 0;
            this.audioClip = audioClip;
            source.PlayOneShot(audioClip);
        }

        public void Update()
        {
            // A finished one-shot or a stopped source ends here, which hands the channel back to
            // the pool.
            if (!source.isPlaying)
            {
                Stop();
                return;
            }

            // Unscaled time keeps fades running even when Time.timeScale is zero.
            stateTime += Time.unscaledDeltaTime;

            switch (state)
            {
                case SoundChannelState.FadeIn:
                    // Mathf.Lerp clamps its factor to 0..1, so once stateTime passes fadeTime the
                    // volume rests at fadeTo.
                    source.volume = Mathf.Lerp(fadeFrom, fadeTo, stateTime / fadeTime);
                    if (stateTime >= fadeTime)
                    {
                        state = SoundChannelState.Normal;
                    }
                    break;
                case SoundChannelState.FadeOut:
                    // Example: FadeOut(2) from volume 0.8 gives 0.4 after one second and 0 after
                    // two, at which point the channel stops.
                    source.volume = Mathf.Lerp(fadeFrom, fadeTo, stateTime / fadeTime);
                    if (stateTime >= fadeTime)
                    {
                        Stop();
                    }
                    break;
            }
        }

        public void Stop()
        {
            state = SoundChannelState.Normal;
            audioClip = null;
            source.Stop();
            source.clip = null;
            // Deactivation halts Update until the next Play call reactivates the object.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Ends a fade in progress and pins the volume to the given value.
        /// </summary>
        public void StopAllFades(float volume)
        {
            state = SoundChannelState.Normal;
            source.volume = volume;
        }

        public void FadeOut(float time)
        {
            state = SoundChannelState.FadeOut;
            stateTime = 0;
            // Fades from whatever volume is current, so a channel that is only partly faded in
            // fades out from there.
            fadeFrom = source.volume;
            fadeTo = 0f;
            fadeTime = time;
        }

        public void FadeIn(float time)
        {
            state = SoundChannelState.FadeIn;
            stateTime = 0;
            // Always fades from silence to a full volume of 1, whatever volume was passed to Play;
            // the volume is set to zero at once.
            fadeTime = time;
            fadeFrom = 0f;
            fadeTo = 1f;
            source.volume = 0f;
        }

        public void SetPitch(float pitch)
        {
            source.pitch = pitch;
        }

        public void SetVolume(float volume)
        {
            source.volume = volume;
        }

        private enum SoundChannelState
        {
            Normal,
            FadeIn,
            FadeOut
        }
    }
}
