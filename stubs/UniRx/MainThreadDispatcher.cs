// Stand-in for UniRx's MainThreadDispatcher: a hidden MonoBehaviour whose Update runs work posted for the Unity main thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        private static readonly object gate = new object();
        private static MainThreadDispatcher instance;
        private static int mainThreadId = -1;

        private static bool IsMainThread { get { return Thread.CurrentThread.ManagedThreadId == mainThreadId; } }

        public static void EnsureInstance()
        {
            if (mainThreadId != -1 && !IsMainThread) return;
            lock (gate)
            {
                if (instance != null) return;
                mainThreadId = Thread.CurrentThread.ManagedThreadId;
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
            }
        }

        public static void Post(Action action)
        {
            queue.Enqueue(action);
        }

        public static void StartCoroutineOnMainThread(IEnumerator routine)
        {
            if (IsMainThread)
            {
                EnsureInstance();
                instance.StartCoroutine(routine);
            }
            else
            {
                Post(() =>
                {
                    EnsureInstance();
                    instance.StartCoroutine(routine);
                });
            }
        }

        internal static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void Update()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            MainThreadScheduler.Instance.RunDueItems();
            for (var n = queue.Count; n > 0; n--)
            {
                Action action;
                if (!queue.TryDequeue(out action)) break;
                Invoke(action);
            }
        }
    }
}
