/*
 * Owns three pools of SoundChannel children, for UI, effects and music, and routes each pool
 * through its own mixer group. Initialize fills the pools, and they grow on demand: every Play
 * method takes the first channel that is not playing and builds a new one when none is free. The
 * volume properties convert between a 0..1 slider value and the mixer's exposed decibel
 * parameters. The UI, effects and music setters also store the value in PlayerPrefs, and Start
 * reads it back to restore the user's settings.
 */
using System.Collections.Generic;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.Audio;

namespace Garvotor.Sound
{
    public class SoundManager : MonoBehaviourSingleton<SoundManager>
    {
        [SerializeField]
        private AudioMixer audioMixer;

        [SerializeField] private AudioMixerGroup uiAudioGroup;
        [SerializeField] private AudioMixerGroup fxAudioGroup;
        [SerializeField] private AudioMixerGroup musicAudioGroup;

        /// <summary>
        /// Initial pool sizes, not limits: the Play methods add channels when all of them are busy.
        /// </summary>
        [SerializeField]
        private int uiChannelsCount = 24;

        [SerializeField]
        private int fxChannelsCount = 24;

        [SerializeField]
        private int musicChannelsCount = 3;

        /// <summary>
        /// Distances handed to every 3D effect channel as its AudioSource min and max distance.
        /// </summary>
        [SerializeField]
        private float minDistance3dSound = 25;

        [SerializeField]
        private float maxDistance3dSound = 100;

        /// <summary>
        /// The decibel range that the 0..1 volume maps onto linearly.
        /// </summary>
        private const float DB_ATTENUATIUON_MIN = -80;

        private const float DB_ATTENUATIUON_MAX = 0;
        public const float VOLUME_MIN = 0.0f;
        public const float VOLUME_MAX = 1.0f;

        private List<SoundChannel> uiChannels = new List<SoundChannel>();
        private List<SoundChannel> fxChannels = new List<SoundChannel>();
        private List<SoundChannel> musicChannels = new List<SoundChannel>();
        
        public float MasterVolume
        {
            get
            {
                // Reads the exposed mixer parameter by this exact name, the same name the setter
                // writes.
                audioMixer.GetFloat("MasterVolume", out var db);
                return DbAttenuationToVolume(db);
            }
            set
            {
                audioMixer.SetFloat("MasterVolume", VolumeToDbAttenuation(value));
            }
        }

        public float MusicVolume
        {
            get
            {
                audioMixer.GetFloat("MusicVolume", out var db);
                return DbAttenuationToVolume(db);
            }
            set
            {
                // Saved before the mixer is updated, so the choice survives restarts; Start reads
                // it back under the same key.
                PlayerPrefs.SetFloat("musicVolume", value);
                PlayerPrefs.Save();
                audioMixer.SetFloat("MusicVolume", VolumeToDbAttenuation(value));
            }
        }

        public float UIVolume
        {
            get
            {
                audioMixer.GetFloat("UIVolume", out var db);
                return DbAttenuationToVolume(db);
            }
            set
            {
                PlayerPrefs.SetFloat("uiVolume", value);
                PlayerPrefs.Save();
                audioMixer.SetFloat("UIVolume", VolumeToDbAttenuation(value));
            }
        }

        public float FXVolume
        {
            get
            {
                audioMixer.GetFloat("FXVolume", out var db);
                return DbAttenuationToVolume(db);
            }
            set
            {
                PlayerPrefs.SetFloat("fxVolume", value);
                PlayerPrefs.Save();
                audioMixer.SetFloat("FXVolume", VolumeToDbAttenuation(value));
            }
        }

        private static float DbAttenuationToVolume(float db)
        {
            // Linear in decibels: -80 dB gives 0, -40 dB gives 0.5 and 0 dB gives 1.
            return Mathf.Lerp(VOLUME_MIN, VOLUME_MAX, (db - DB_ATTENUATIUON_MIN) / (DB_ATTENUATIUON_MAX - DB_ATTENUATIUON_MIN));
        }

        private static float VolumeToDbAttenuation(float volume)
        {
            // Inverse of DbAttenuationToVolume: a volume of 0.25 becomes -80 + 0.25 * 80 = -60 dB.
            // Lerp clamps, so values above 1 still give 0 dB.
            return Mathf.Lerp(DB_ATTENUATIUON_MIN, DB_ATTENUATIUON_MAX, volume / VOLUME_MAX);
        }

        protected override void Initialize()
        {
            // Each name carries the pool index, and the on-demand growth in the Play methods
            // continues that numbering.
            for (var i = 0; i < musicChannelsCount; i++)
                musicChannels.Add(BuildSoundChannel("Music-" + i));

            for (var i = 0; i < uiChannelsCount; i++)
                uiChannels.Add(BuildSoundChannel("UI-" + i));

            for (var i = 0; i < fxChannelsCount; i++)
                fxChannels.Add(BuildSoundChannel("Fx-" + i));
        }

        public void Start()
        {
            // Master volume is not stored and starts at full each time. The other three come from
            // PlayerPrefs, defaulting to full, and assigning them saves them again.
            MasterVolume = VOLUME_MAX;
            Instance.UIVolume = PlayerPrefs.GetFloat("uiVolume", VOLUME_MAX);
            Instance.FXVolume = PlayerPrefs.GetFloat("fxVolume", VOLUME_MAX);
            Instance.MusicVolume = PlayerPrefs.GetFloat("musicVolume", VOLUME_MAX);
        }

        private SoundChannel BuildSoundChannel(string name)
        {
            var channelObject = new GameObject(name);
            channelObject.transform.parent = transform;
            channelObject.transform.localPosition = Vector3.zero;
            channelObject.transform.localRotation = Quaternion.identity;
            channelObject.transform.localScale = Vector3.one;
            // Added while the new object is still active, so the channel's Awake creates its
            // AudioSource here rather than on first activation.
            var component = channelObject.AddComponent<SoundChannel>();
            // Channels stay inactive until a Play call switches them on.
            channelObject.SetActive(false);
            return component;
        }

        public SoundChannel PlayFxSound(AudioClip audioClip, Transform transform, float volume = 1f)
        {
            // Only the position at call time is used; the channel does not follow the transform
            // afterwards.
            return PlayFxSound(audioClip, transform.position, volume);
        }

        public SoundChannel PlayFxSound(AudioClip audioClip, Vector3 position, float volume = 1f)
        {
            var freeChannel = GetFreeChannel(fxChannels);
            // Unity's object bool conversion treats a null result as false, which here means every
            // effect channel is busy.
            if (!freeChannel)
            {
                // With 24 busy channels the new one is named Fx-24, continuing the numbering.
                freeChannel = BuildSoundChannel("Fx-" + fxChannels.Count);
                fxChannels.Add(freeChannel);
            }

            // Placing the channel before playback sets where the 3D sound is heard from.
            freeChannel.transform.position = position;
            freeChannel.Play3dAudioClip(audioClip, fxAudioGroup, minDistance3dSound, maxDistance3dSound, volume);
            return freeChannel;
        }

        public SoundChannel PlayLoopeableUISound(AudioClip audioClip, float volume = 1f)
        {
            var freeChannel = GetFreeChannel(uiChannels);
            if (!freeChannel)
            {
                freeChannel = BuildSoundChannel("UI-" + uiChannels.Count);
                uiChannels.Add(freeChannel);
            }

            // A looping UI sound keeps its channel busy until it is stopped, for example by
            // StopAllUISounds.
            freeChannel.Play2dLoopingAudioClip(audioClip, uiAudioGroup, volume, 0f);
            return freeChannel;
        }        
        
        public void StopAllUISounds()
        {
            // Stops every UI channel, looping and one-shot alike, and deactivates them all.
            foreach (var channel in uiChannels)
            {
                channel.Stop();
            }
        }

        public SoundChannel PlayUISound(AudioClip audioClip, float volume = 1f)
        {
            var freeChannel = GetFreeChannel(uiChannels);
            if (!freeChannel)
            {
                freeChannel = BuildSoundChannel("UI-" + uiChannels.Count);
                uiChannels.Add(freeChannel);
            }

            freeChannel.Play2dAudioClip(audioClip, uiAudioGroup, volume);            
            return freeChannel;
        }

        public SoundChannel PlayMusicSound(AudioClip audioClip, float volume = 1f, float progress = 0f)
        {
            // A free music channel is one whose source has stopped, so a track still playing or
            // fading on another channel carries on alongside the new one.
            var freeChannel = GetFreeChannel(musicChannels);
            if (!freeChannel)
            {
                freeChannel = BuildSoundChannel("Music-" + musicChannels.Count);
                musicChannels.Add(freeChannel);
                freeChannel.Play2dLoopingAudioClip(audioClip, musicAudioGroup, volume, progress);
                return freeChannel;
            }

            // Clears any leftover fade state and restores full volume before Stop resets the
            // channel; the volume argument then applies in Play2dLoopingAudioClip.
            freeChannel.StopAllFades(VOLUME_MAX);
            freeChannel.Stop();
            freeChannel.Play2dLoopingAudioClip(audioClip, musicAudioGroup, volume, progress);
            return freeChannel;
        }

        private static SoundChannel GetFreeChannel(List<SoundChannel> channels)
        {
            // Returns the first idle channel in list order, or null when every channel is playing.
            for (var i = 0; i < channels.Count; i++)
                if (channels[i].Available)
                    return channels[i];

            return null;
        }
    }
}
