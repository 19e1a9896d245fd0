// Stand-in for Unity's UnityEngine.Audio.AudioMixer and AudioMixerGroup: exposed parameters kept as values, no mixing (engine stand-in; see README).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        internal AudioMixer() { }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }

        /// <summary>
        /// A name never set gives 0 and true here. Unity returns false for a parameter that the
        /// mixer does not expose.
        /// </summary>
        public bool GetFloat(string name, out float value)
        {
            if (!m_Values.TryGetValue(name, out value)) value = 0f;
            return true;
        }

        public bool ClearFloat(string name) => m_Values.Remove(name);
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }

        public AudioMixer audioMixer { get; internal set; }
    }
}
