// Stand-in for Unity's UnityEngine.Animator and AnimatorStateInfo: keeps the state and parameters; the states a view describes play their clip's
// length on the frame loop and raise its events, any other state ends at once (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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

        /// <summary>
        /// Always false, unlike Unity, which compares the tag's hash with the current state's tag.
        /// </summary>
        public bool IsTag(string tag) => false;
        public int fullPathHash => m_FullPath;
        public int shortNameHash => m_Name;
        public int nameHash => m_FullPath;
        public int tagHash => 0;
        public float length => m_Length;
        public float normalizedTime => m_NormalizedTime;
        public float speed => m_Speed;
        public float speedMultiplier => m_SpeedMultiplier;
        /// <summary>
        /// Always false, unlike Unity, which reports whether the current state's motion loops.
        /// </summary>
        public bool loop => false;
    }

    public class Animator : Behaviour
    {
        const string BaseLayerName = "Base Layer";

        // A state of the view's controller: its clip's length and events, the state's speed (negative plays backward), the trigger
        // that leads to it from any state and the state that follows when the clip ends.
        [Serializable]
        internal class State
        {
            public string name;
            public float length;
            public float speed = 1f;
            public string trigger;
            public string next;
            public List<ClipEvent> events = new List<ClipEvent>();
        }

        // An animation event: the method called on the object's components at that time of the clip, with its argument.
        [Serializable]
        internal class ClipEvent
        {
            public float time;
            public string function;
            public object arg;
        }

        static readonly List<Animator> s_Animators = new List<Animator>();

        [SerializeField] List<State> states = new List<State>();
        [SerializeField] string entry;

        [NonSerialized] string m_StateName;
        [NonSerialized] State m_State;
        [NonSerialized] float m_Time;
        [NonSerialized] bool m_Entered;
        [NonSerialized] int m_StateLayer;
        [NonSerialized] int m_StateEnteredFrame;
        [NonSerialized] Dictionary<int, float> m_Floats;
        [NonSerialized] Dictionary<int, int> m_Ints;
        [NonSerialized] Dictionary<int, bool> m_Bools;

        public Animator()
        {
            if (m_GameObject != null && !m_GameObject.m_IsAsset) s_Animators.Add(this);
        }

        public bool applyRootMotion { get; set; }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        /// <summary>
        /// Fixed at one, unlike Unity, which counts the controller's layers.
        /// </summary>
        public int layerCount => 1;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_StateName = stateName;
            m_StateLayer = layer < 0 ? 0 : layer;
            m_StateEnteredFrame = Time.frameCount;
            // A name that no state has still becomes the current state, with no clip, so Advance
            // does nothing for it; Unity instead warns that the state could not be found and keeps
            // the old one.
            m_State = states?.FirstOrDefault(s => s.name == stateName);
            m_Entered = true;
            if (m_State != null)
            {
                float start = float.IsNegativeInfinity(normalizedTime) ? (m_State.speed < 0 ? 1f : 0f) : normalizedTime;
                m_Time = start * m_State.length;
            }
        }

        /// <summary>
        /// Every CrossFade overload switches at once through Play and ignores the transition
        /// duration, unlike Unity, which blends over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => Play(stateName);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) => Play(stateName, layer);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var info = new AnimatorStateInfo { m_Speed = 1f, m_SpeedMultiplier = speed, m_NormalizedTime = 1f };
            if (m_StateName != null && layerIndex == m_StateLayer && (m_State != null || Time.frameCount <= m_StateEnteredFrame))
            {
                info.m_Name = StringToHash(m_StateName);
                info.m_FullPath = StringToHash((layerIndex == 0 ? BaseLayerName : GetLayerName(layerIndex)) + "." + m_StateName);
                if (m_State != null)
                {
                    info.m_Speed = m_State.speed;
                    info.m_Length = m_State.length;
                    info.m_NormalizedTime = m_State.length > 0 ? m_Time / m_State.length : 1f;
                }
            }
            return info;
        }

        // Unity evaluates the animators after the scripts' Update: the clip advances and raises the events it passes.
        internal static void UpdateAll()
        {
            s_Animators.RemoveAll(a => a.m_Destroyed);
            foreach (var animator in s_Animators.ToArray())
                animator.Advance(Time.deltaTime);
        }

        void Advance(float deltaTime)
        {
            if (!isActiveAndEnabled)
            {
                if (!keepAnimatorControllerStateOnDisable) Rebind();
                return;
            }
            if (m_StateName == null && entry != null) Play(entry);
            if (m_State == null) return;
            var state = m_State;
            // Time is held between zero and the clip's length, so a state here never wraps round
            // as a looping clip does in Unity.
            float from = m_Time, to = Mathf.Clamp(m_Time + deltaTime * speed * state.speed, 0f, state.length);
            bool entered = m_Entered, backward = speed * state.speed < 0;
            m_Entered = false;
            m_Time = to;
            foreach (var e in backward ? state.events.OrderByDescending(e => e.time) : state.events.OrderBy(e => e.time))
            {
                bool passed = backward ? e.time >= to && (e.time < from || entered && e.time <= from) : e.time <= to && (e.time > from || entered && e.time >= from);
                if (!passed) continue;
                Raise(e);
                if (m_State != state || m_Entered || !isActiveAndEnabled) return;
            }
            if (state.next != null && (backward ? to <= 0f : to >= state.length)) Play(state.next);
        }

        void Raise(ClipEvent e)
        {
            bool received = false;
            foreach (var behaviour in GetComponents<MonoBehaviour>())
                foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == e.function))
                {
                    var parameters = method.GetParameters();
                    if (parameters.Length > 1) continue;
                    received = true;
                    try
                    {
                        method.Invoke(behaviour, parameters.Length == 0 ? null : new[] { e.arg == null ? null : Convert.ChangeType(e.arg, parameters[0].ParameterType) });
                    }
                    catch (TargetInvocationException ex)
                    {
                        Debug.LogException(ex.InnerException ?? ex, behaviour);
                    }
                    break;
                }
            if (!received) Debug.LogError("'" + name + "' AnimationEvent '" + e.function + "' has no receiver!");
        }

        public bool HasState(int layerIndex, int stateID) =>
            layerIndex == 0 && states != null && states.Any(s => StringToHash(s.name) == stateID || StringToHash(BaseLayerName + "." + s.name) == stateID);

        public string GetLayerName(int layerIndex) => layerIndex == 0 ? BaseLayerName : "Layer " + layerIndex;
        /// <summary>
        /// Always false, since a cross-fade here never starts a transition; Unity reports true
        /// while one is blending.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;

        public void SetTrigger(string name)
        {
            // A trigger that some state lists jumps to that state at once through Play and is not
            // stored, whereas Unity sets the parameter and lets the next evaluation take the
            // transition.
            var target = states?.FirstOrDefault(s => s.trigger == name);
            if (target != null) Play(target.name);
            else Bools[StringToHash(name)] = true;
        }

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
            m_State = null;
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
