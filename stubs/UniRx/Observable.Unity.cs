// Stand-in for UniRx's Unity-bound operators: coroutines, the main thread and destroy triggers, run on the engine stand-in's loop.
using System;
using System.Collections;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<Unit> ToObservable(this IEnumerator coroutine, bool publishEveryYield = false)
        {
            return FromCoroutine(() => coroutine, publishEveryYield);
        }

        public static IObservable<Unit> ToObservable(this CustomYieldInstruction coroutine)
        {
            return FromCoroutine(() => YieldOnce(coroutine));
        }

        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            MainThreadDispatcher.EnsureInstance();
            return Rx.Observable.ObserveOn(source, Scheduler.MainThread);
        }

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target)
        {
            return Rx.Observable.TakeUntil(source, ObservableDestroyTrigger.OnDestroyAsObservable(target));
        }

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target)
        {
            return source.TakeUntilDestroy(target == null ? null : target.gameObject);
        }

        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
        {
            MainThreadDispatcher.EnsureInstance();
            return Rx.Observable.Create<Unit>(observer =>
            {
                var cancel = new BooleanDisposable();
                MainThreadDispatcher.StartCoroutineOnMainThread(Run(coroutine(), observer, cancel, publishEveryYield));
                return cancel;
            });
        }

        private static IEnumerator Run(IEnumerator routine, IObserver<Unit> observer, BooleanDisposable cancel, bool publishEveryYield)
        {
            while (!cancel.IsDisposed)
            {
                bool hasNext;
                try
                {
                    hasNext = routine.MoveNext();
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    yield break;
                }
                if (!hasNext)
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    yield break;
                }
                if (publishEveryYield) observer.OnNext(Unit.Default);
                yield return routine.Current;
            }
        }

        private static IEnumerator YieldOnce(CustomYieldInstruction instruction)
        {
            yield return instruction;
        }
    }

    internal sealed class ObservableDestroyTrigger : MonoBehaviour
    {
        private Subject<Unit> onDestroy;
        private bool destroyed;

        public static IObservable<Unit> OnDestroyAsObservable(GameObject target)
        {
            if (target == null) return Observable.ReturnUnit();
            var trigger = target.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null) trigger = target.AddComponent<ObservableDestroyTrigger>();
            if (trigger.destroyed) return Observable.ReturnUnit();
            return trigger.onDestroy ?? (trigger.onDestroy = new Subject<Unit>());
        }

        private void OnDestroy()
        {
            destroyed = true;
            if (onDestroy == null) return;
            onDestroy.OnNext(Unit.Default);
            onDestroy.OnCompleted();
        }
    }
}
