// Stand-in for Unity's UnityEngine.ParticleSystem: play state and main-module settings, no particles (engine stand-in; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        ParticleSystemSimulationSpace m_SimulationSpace;
        bool m_Loop = true;
        float m_Duration = 5f;
        bool m_PlayOnAwake = true;
        [NonSerialized] bool m_Played;
        [NonSerialized] bool m_Playing = true;
        [NonSerialized] bool m_Paused;
        [NonSerialized] float m_StartedAt = Time.time;
        [NonSerialized] float m_PausedAt;

        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public ParticleSystemSimulationSpace simulationSpace { get => m_System.m_SimulationSpace; set => m_System.m_SimulationSpace = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool playOnAwake { get => m_System.playOnAwake; set => m_System.playOnAwake = value; }
        }

        public MainModule main => new MainModule(this);

        public ParticleSystemSimulationSpace simulationSpace { get => m_SimulationSpace; set => m_SimulationSpace = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float duration => m_Duration;
        /// <summary>
        /// This is always 0 in this stub, which makes no particles. Unity counts the particles
        /// currently alive.
        /// </summary>
        public int particleCount => 0;

        public bool playOnAwake
        {
            get => m_PlayOnAwake;
            set
            {
                m_PlayOnAwake = value;
                if (!m_Played) m_Playing = value;
            }
        }

        float Elapsed => (m_Paused ? m_PausedAt : Time.time) - m_StartedAt;

        public float time
        {
            get
            {
                if (!m_Playing || m_Duration <= 0f) return 0f;
                return m_Loop ? Elapsed % m_Duration : Mathf.Min(Elapsed, m_Duration);
            }
        }

        public bool isPlaying => m_Playing && !m_Paused && (m_Loop || Elapsed <= m_Duration);
        public bool isPaused => m_Playing && m_Paused;
        public bool isStopped => !isPlaying && !isPaused;
        public bool isEmitting => isPlaying;

        public bool IsAlive() => IsAlive(true);

        /// <summary>
        /// This is true only while a system is playing or paused. Unity also stays true after Stop
        /// while emitted particles are still alive.
        /// </summary>
        public bool IsAlive(bool withChildren)
        {
            foreach (var system in Affected(withChildren))
                if (system.isPlaying || system.isPaused) return true;
            return false;
        }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (var system in Affected(withChildren))
            {
                if (system.m_Paused) system.m_StartedAt += Time.time - system.m_PausedAt;
                else if (!system.isPlaying) system.m_StartedAt = Time.time;
                system.m_Paused = false;
                system.m_Playing = true;
                system.m_Played = true;
            }
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            foreach (var system in Affected(withChildren))
            {
                if (!system.isPlaying) continue;
                system.m_Paused = true;
                system.m_PausedAt = Time.time;
            }
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

        /// <summary>
        /// The stop behaviour is ignored here. In Unity, StopEmittingAndClear also removes
        /// particles already alive.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var system in Affected(withChildren))
            {
                system.m_Playing = false;
                system.m_Paused = false;
                system.m_Played = true;
            }
        }

        public void Clear() { }
        public void Clear(bool withChildren) { }

        IEnumerable<ParticleSystem> Affected(bool withChildren)
        {
            yield return this;
            if (!withChildren || gameObject == null) yield break;
            foreach (var system in GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(system, this)) yield return system;
        }
    }
}
