// Stand-in for Unity's UnityEngine.AudioSource: keeps its settings and a play clock, makes no sound (engine stand-in; see README).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool m_Playing;
        [NonSerialized] bool m_Paused;
        [NonSerialized] float m_StartedAt;
        [NonSerialized] float m_PlayOffset;
        [NonSerialized] float m_PausedTime;
        [NonSerialized] float m_OneShotsEndAt = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        static float Now => Time.unscaledTime;
        float ClipLength => clip != null ? clip.length : 0f;
        float Rate => Math.Abs(pitch) > 0f ? Math.Abs(pitch) : 0f;

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !m_Paused && (loop || PlayedTime() <= ClipLength)) return true;
                return Now <= m_OneShotsEndAt;
            }
        }

        public float time
        {
            get
            {
                if (m_Paused) return m_PausedTime;
                if (!m_Playing) return m_PlayOffset;
                float t = PlayedTime();
                float len = ClipLength;
                if (len <= 0f) return 0f;
                return loop ? t % len : Math.Min(t, len);
            }
            set
            {
                m_PlayOffset = Math.Max(0f, value);
                m_PausedTime = m_PlayOffset;
                m_StartedAt = Now;
            }
        }

        float PlayedTime() => m_PlayOffset + (Now - m_StartedAt) * Rate;

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_StartedAt = Now;
        }

        /// <summary>
        /// The delay is ignored here, so playback starts at once. Unity starts playback after that
        /// many samples of a 44.1 kHz clock.
        /// </summary>
        public void Play(ulong delay) => Play();

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_PlayOffset = 0f;
            m_OneShotsEndAt = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedTime = time;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_PlayOffset = m_PausedTime;
            m_StartedAt = Now;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            float end = Now + (Rate > 0f ? clip.length / Rate : 0f);
            if (end > m_OneShotsEndAt) m_OneShotsEndAt = end;
        }
    }
}
