// Stand-in for Unity's UnityEngine.Animator and AnimatorStateInfo: keeps the state and parameters, plays no clips (engine stand-in; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_Name;
        internal float m_Length;
        internal float m_NormalizedTime;
        internal float m_Speed;
        internal float m_SpeedMultiplier;

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return m_Name != 0 && (hash == m_FullPath || hash == m_Name);
        }

        public bool IsTag(string tag) => false;
        public int fullPathHash => m_FullPath;
        public int shortNameHash => m_Name;
        public int nameHash => m_FullPath;
        public int tagHash => 0;
        public float length => m_Length;
        public float normalizedTime => m_NormalizedTime;
        public float speed => m_Speed;
        public float speedMultiplier => m_SpeedMultiplier;
        public bool loop => false;
    }

    public class Animator : Behaviour
    {
        const string BaseLayerName = "Base Layer";

        [NonSerialized] string m_StateName;
        [NonSerialized] int m_StateLayer;
        [NonSerialized] int m_StateEnteredFrame;
        [NonSerialized] Dictionary<int, float> m_Floats;
        [NonSerialized] Dictionary<int, int> m_Ints;
        [NonSerialized] Dictionary<int, bool> m_Bools;

        public bool applyRootMotion { get; set; }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public int layerCount => 1;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_StateName = stateName;
            m_StateLayer = layer < 0 ? 0 : layer;
            m_StateEnteredFrame = Time.frameCount;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => Play(stateName);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) => Play(stateName, layer);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var info = new AnimatorStateInfo { m_Speed = 1f, m_SpeedMultiplier = speed, m_NormalizedTime = 1f };
            if (m_StateName != null && layerIndex == m_StateLayer && Time.frameCount <= m_StateEnteredFrame)
            {
                info.m_Name = StringToHash(m_StateName);
                info.m_FullPath = StringToHash((layerIndex == 0 ? BaseLayerName : GetLayerName(layerIndex)) + "." + m_StateName);
            }
            return info;
        }

        public string GetLayerName(int layerIndex) => layerIndex == 0 ? BaseLayerName : "Layer " + layerIndex;
        public bool IsInTransition(int layerIndex) => false;

        public void SetTrigger(string name) => Bools[StringToHash(name)] = true;
        public void SetTrigger(int id) => Bools[id] = true;
        public void ResetTrigger(string name) => Bools.Remove(StringToHash(name));
        public void ResetTrigger(int id) => Bools.Remove(id);
        public void SetBool(string name, bool value) => Bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => Bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Bools.TryGetValue(id, out var v) && v;
        public void SetInteger(string name, int value) => Ints[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => Ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => Ints.TryGetValue(id, out var v) ? v : 0;
        public void SetFloat(string name, float value) => Floats[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => Floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Floats.TryGetValue(id, out var v) ? v : 0f;

        public void Rebind()
        {
            m_StateName = null;
            m_Floats = null;
            m_Ints = null;
            m_Bools = null;
        }

        Dictionary<int, bool> Bools => m_Bools ?? (m_Bools = new Dictionary<int, bool>());
        Dictionary<int, int> Ints => m_Ints ?? (m_Ints = new Dictionary<int, int>());
        Dictionary<int, float> Floats => m_Floats ?? (m_Floats = new Dictionary<int, float>());

        static uint[] s_CrcTable;

        public static int StringToHash(string name)
        {
            if (s_CrcTable == null)
            {
                var table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[i] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty))
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }
    }
}
