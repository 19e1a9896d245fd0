// Stand-in for UniRx's Scheduler: the thread pool for async conversions, and the Unity main thread (game time) for time-based operators.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;

namespace UniRx
{
    public static class Scheduler
    {
        public static class DefaultSchedulers
        {
            public static IScheduler AsyncConversions { get; set; } = DefaultScheduler.Instance;
        }

        public static IScheduler MainThread { get { return MainThreadScheduler.Instance; } }
    }

    internal sealed class MainThreadScheduler : IScheduler
    {
        private static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        private sealed class TimedItem
        {
            public double Due;
            public long Order;
            public Action Run;
        }

        internal static readonly MainThreadScheduler Instance = new MainThreadScheduler();

        private readonly List<TimedItem> timed = new List<TimedItem>();
        private long order;

        /// <summary>
        /// In this stub Now counts game time from Time.time on a fixed base, so it stands still
        /// while the game is paused, whereas UniRx's main-thread scheduler reports the wall clock.
        /// </summary>
        public DateTimeOffset Now { get { return Epoch + TimeSpan.FromSeconds(UnityEngine.Time.time); } }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            var cancel = new BooleanDisposable();
            var inner = new SingleAssignmentDisposable();
            MainThreadDispatcher.Post(() =>
            {
                if (!cancel.IsDisposed) inner.Disposable = action(this, state);
            });
            return StableCompositeDisposable.Create(cancel, inner);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var cancel = new BooleanDisposable();
            var inner = new SingleAssignmentDisposable();
            var item = new TimedItem
            {
                Due = UnityEngine.Time.time + Math.Max(0, dueTime.TotalSeconds),
                Run = () =>
                {
                    if (!cancel.IsDisposed) inner.Disposable = action(this, state);
                }
            };
            MainThreadDispatcher.EnsureInstance();
            lock (timed)
            {
                item.Order = order++;
                timed.Add(item);
            }
            return StableCompositeDisposable.Create(cancel, inner, System.Reactive.Disposables.Disposable.Create(() =>
            {
                lock (timed) timed.Remove(item);
            }));
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, dueTime - Now, action);
        }

        internal void RunDueItems()
        {
            List<TimedItem> due;
            var now = UnityEngine.Time.time + 1e-5;
            lock (timed)
            {
                due = timed.FindAll(t => t.Due <= now);
                if (due.Count == 0) return;
                timed.RemoveAll(t => t.Due <= now);
            }
            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Order.CompareTo(b.Order));
            foreach (var item in due) MainThreadDispatcher.Invoke(item.Run);
        }
    }
}
