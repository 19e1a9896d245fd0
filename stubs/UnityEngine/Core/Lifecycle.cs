// Stand-in for Unity's native object registry and message dispatch (engine stand-in; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit }

    internal static class Lifecycle
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, MethodInfo[]> s_Messages = new Dictionary<Type, MethodInfo[]>();
        static readonly int s_MsgCount = Enum.GetValues(typeof(Msg)).Length;

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Registered || !mb.m_GameObject.IsLive) return;
            mb.m_Registered = true;
            s_Behaviours.Add(mb);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++)
                if (!s_Objects[i].m_Destroyed) yield return s_Objects[i];
        }

        static MethodInfo[] MessagesOf(Type type)
        {
            if (s_Messages.TryGetValue(type, out var found)) return found;
            var result = new MethodInfo[s_MsgCount];
            for (int i = 0; i < s_MsgCount; i++)
            {
                string name = ((Msg)i).ToString();
                bool wantsBool = (Msg)i == Msg.OnApplicationPause;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && result[i] == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        var ps = m.GetParameters();
                        if (wantsBool ? ps.Length == 1 && ps[0].ParameterType == typeof(bool) : ps.Length == 0) { result[i] = m; break; }
                    }
            }
            s_Messages[type] = result;
            return result;
        }

        internal static void Call(MonoBehaviour mb, Msg msg, object arg = null)
        {
            var m = MessagesOf(mb.GetType())[(int)msg];
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, msg == Msg.OnApplicationPause ? new[] { arg } : null);
                // Any message method that returns an IEnumerator is run as a coroutine here,
                // including Awake and Update. Unity starts coroutines this way only for Start and
                // a few other messages, and its documentation states that Awake cannot be a
                // coroutine.
                if (r is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
            }
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            var go = mb.m_GameObject;
            if (mb.m_Destroyed || go == null || !go.IsLive || !go.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, Msg.Awake);
            }
            Sync(mb);
        }

        internal static void Sync(MonoBehaviour mb)
        {
            var go = mb.m_GameObject;
            bool should = !mb.m_Destroyed && !mb.m_BeingDestroyed && mb.m_Awoken && mb.m_Enabled && go != null && go.IsLive && go.activeInHierarchy;
            if (should == mb.m_Running) return;
            mb.m_Running = should;
            Call(mb, should ? Msg.OnEnable : Msg.OnDisable);
        }

        static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t.gameObject);
                foreach (var c in t.m_Children) Walk(c);
            }
            Walk(root.transform);
            return list;
        }

        static List<MonoBehaviour> BehavioursOf(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in go.m_Components)
                if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        internal static void PropagateActive(GameObject root) => ActivateTree(Subtree(root));

        internal static void ActivateTree(List<GameObject> objects)
        {
            foreach (var go in objects)
                foreach (var mb in BehavioursOf(go))
                {
                    if (mb.m_Destroyed) continue;
                    if (go.IsLive && go.activeInHierarchy) Awaken(mb);
                    else
                    {
                        Sync(mb);
                        Scheduler.StopAll(mb);
                    }
                }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null && go.m_IsAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
        }

        internal static void ProcessDestroys()
        {
            for (int round = 0; round < 16; round++)
            {
                var due = s_PendingDestroy.FindAll(p => p.Value <= Time.s_Time + 1e-9);
                if (due.Count == 0) break;
                s_PendingDestroy.RemoveAll(p => p.Value <= Time.s_Time + 1e-9);
                foreach (var p in due) DestroyNow(p.Key);
            }
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    var objects = Subtree(go);
                    foreach (var g in objects)
                        foreach (var mb in BehavioursOf(g))
                        {
                            mb.m_BeingDestroyed = true;
                            Sync(mb);
                            Scheduler.StopAll(mb);
                        }
                    foreach (var g in objects)
                        foreach (var mb in BehavioursOf(g))
                            if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, Msg.OnDestroy);
                    var t = go.transform;
                    t.m_Parent?.m_Children.Remove(t);
                    t.m_Parent = null;
                    foreach (var g in objects)
                    {
                        g.m_Destroyed = true;
                        foreach (var c in g.m_Components) c.m_Destroyed = true;
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        b.m_BeingDestroyed = true;
                        Sync(b);
                        Scheduler.StopAll(b);
                        if (b.m_Awoken) Call(b, Msg.OnDestroy);
                    }
                    c.m_GameObject?.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        internal static void RunStarts()
        {
            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                var b = s_Behaviours[i];
                if (b.m_Started || !b.m_Running || b.m_Destroyed) continue;
                b.m_Started = true;
                Call(b, Msg.Start);
            }
        }

        internal static void RunUpdates(Msg msg)
        {
            int n = s_Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var b = s_Behaviours[i];
                if (b.m_Started && b.m_Running && !b.m_Destroyed && MessagesOf(b.GetType())[(int)msg] != null && b.m_GameObject.activeInHierarchy)
                    Call(b, msg);
            }
        }

        internal static void Broadcast(Msg msg, object arg = null)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Awoken && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) Call(b, msg, arg);
        }

        internal static void ResetAll()
        {
            for (int round = 0; round < 8 && s_Objects.Count > 0; round++)
            {
                var all = s_Objects.ToArray();
                s_Objects.Clear();
                foreach (var go in all)
                    if (go.transform.m_Parent == null) DestroyNow(go);
                foreach (var go in all) DestroyNow(go);
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
        }
    }
}
