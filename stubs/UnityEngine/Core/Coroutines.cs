// Stand-in for Unity's coroutine yield instructions and AsyncOperation (engine stand-in; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal bool m_Done;
        internal Scheduler.Wait m_Wait;
        internal int m_ReadyFrame;
        internal double m_ReadyTime;
        internal AsyncOperation m_Operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            m_Owner = owner;
            m_Root = root;
            m_Stack.Push(root);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) => m_Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) => m_Predicate = predicate;
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) => m_Predicate = predicate;
        public override bool keepWaiting => m_Predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_WaitUntil = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) => waitTime = time;

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0) m_WaitUntil = Time.s_UnscaledTime + waitTime;
                if (Time.s_UnscaledTime + 1e-9 < m_WaitUntil) return true;
                m_WaitUntil = -1;
                return false;
            }
        }

        public override void Reset() => m_WaitUntil = -1;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int m_CreatedFrame;
        internal Action m_Effect;
        Action<AsyncOperation> m_Completed;

        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value?.Invoke(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        internal AsyncOperation(Action effect)
        {
            m_Effect = effect;
            Engine.Enqueue(this);
        }

        internal bool TryComplete()
        {
            if (!allowSceneActivation)
            {
                progress = 0.9f;
                return false;
            }
            Complete();
            return true;
        }

        internal void Complete()
        {
            if (isDone) return;
            var effect = m_Effect;
            m_Effect = null;
            try { effect?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            progress = 1f;
            isDone = true;
            var handlers = m_Completed;
            m_Completed = null;
            try { handlers?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Func<Object> m_Load;
        Object m_Asset;
        bool m_Loaded;

        internal ResourceRequest(Func<Object> load) : base(null)
        {
            m_Load = load;
            m_Effect = () => _ = asset;
        }

        public Object asset
        {
            get
            {
                if (!m_Loaded)
                {
                    m_Loaded = true;
                    m_Asset = m_Load();
                }
                return m_Asset;
            }
        }
    }
}

namespace UnityStandIn
{
    internal static class Scheduler
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Operation, Routine }
        internal enum Phase { Fixed, Update, EndOfFrame }

        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_All.Add(c);
            Run(c);
            return c;
        }

        static void Run(Coroutine c)
        {
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                if (Suspend(c, top.Current)) return;
            }
        }

        static bool Suspend(Coroutine c, object yielded)
        {
            c.m_ReadyFrame = Engine.Frame + 1;
            c.m_Wait = Wait.Frame;
            switch (yielded)
            {
                case WaitForSeconds w:
                    c.m_Wait = Wait.Seconds;
                    c.m_ReadyTime = Time.s_Time + w.m_Seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.m_Wait = Wait.EndOfFrame;
                    if (Engine.BeforeEndOfFrame) c.m_ReadyFrame = Engine.Frame;
                    break;
                case WaitForFixedUpdate _:
                    c.m_Wait = Wait.Fixed;
                    break;
                case Coroutine other:
                    if (!other.m_Done)
                    {
                        c.m_Wait = Wait.Routine;
                        other.m_Waiters.Add(c);
                    }
                    break;
                case AsyncOperation op:
                    c.m_Wait = Wait.Operation;
                    c.m_Operation = op;
                    break;
                case IEnumerator nested:
                    c.m_Stack.Push(nested);
                    return false;
            }
            return true;
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
            var waiters = c.m_Waiters.ToArray();
            c.m_Waiters.Clear();
            foreach (var w in waiters)
                if (!w.m_Done && w.m_Wait == Wait.Routine && OwnerAlive(w)) Run(w);
        }

        static bool OwnerAlive(Coroutine c)
        {
            var o = c.m_Owner;
            return !o.m_Destroyed && !o.m_BeingDestroyed && o.m_GameObject != null && o.m_GameObject.IsLive && o.m_GameObject.activeInHierarchy;
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            if (Engine.Frame < c.m_ReadyFrame) return false;
            switch (c.m_Wait)
            {
                case Wait.Frame: return phase == Phase.Update;
                case Wait.Seconds: return phase == Phase.Update && Time.s_Time + 1e-6 >= c.m_ReadyTime;
                case Wait.EndOfFrame: return phase == Phase.EndOfFrame;
                case Wait.Fixed: return phase == Phase.Fixed;
                case Wait.Operation: return phase == Phase.Update && c.m_Operation.isDone;
                default: return false;
            }
        }

        internal static void RunPhase(Phase phase)
        {
            int n = s_All.Count;
            for (int i = 0; i < n; i++)
            {
                var c = s_All[i];
                if (c.m_Done) continue;
                if (!OwnerAlive(c)) Stop(c);
                else if (Ready(c, phase)) Run(c);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void Stop(Coroutine c)
        {
            if (c == null) return;
            c.m_Done = true;
            c.m_Stack.Clear();
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_All)
                if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && c.m_Root == routine) { Stop(c); return; }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_All)
                if (ReferenceEquals(c.m_Owner, owner)) Stop(c);
        }

        internal static void Clear()
        {
            foreach (var c in s_All) Stop(c);
            s_All.Clear();
        }
    }
}
