// Stand-in for Unity's UnityEngine.Events.UnityEventBase: runtime listeners and the persistent calls a view wires, as the inspector would (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private readonly List<Delegate> m_Calls = new List<Delegate>();
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected UnityEventBase() { }

        internal void AddCall(Delegate call)
        {
            if (call != null)
                m_Calls.Add(call);
        }

        internal void RemoveCall(Delegate call)
        {
            if (call == null)
                return;
            m_Calls.RemoveAll(c => c.Target == call.Target && c.Method.Equals(call.Method));
        }

        internal void AddPersistentCall(Object target, string methodName, bool hasArgument, object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_HasArgument = hasArgument, m_Argument = argument });
        }

        // Unity runs the persistent calls first, then the runtime listeners.
        internal Delegate[] PrepareInvoke(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
                call.Invoke(args);
            return m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }

        // One call wired in the inspector: a method of the target component, with the event's own arguments or a fixed one.
        [Serializable]
        private class PersistentCall
        {
            internal Object m_Target;
            internal string m_MethodName;
            internal bool m_HasArgument;
            internal object m_Argument;

            internal void Invoke(object[] args)
            {
                if (m_Target == null)
                    return;
                var call = m_HasArgument ? new[] { m_Argument } : args;
                var method = Find(call.Length) ?? (m_HasArgument ? null : Find(0));
                if (method == null)
                {
                    Debug.LogError("Persistent call: " + m_Target.GetType().Name + " has no method " + m_MethodName + " for " + call.Length + " argument(s)");
                    return;
                }
                try
                {
                    method.Invoke(m_Target, method.GetParameters().Length == 0 ? null : call);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }

            /// <summary>
            /// Matches a method by name and parameter count only, while Unity also checks that the
            /// parameter types fit the arguments.
            /// </summary>
            MethodInfo Find(int count) => m_Target.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == m_MethodName && m.GetParameters().Length == count);
        }
    }
}
