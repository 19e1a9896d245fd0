// Stand-in for UniRx's Observable factories and operators, handed on to System.Reactive.Linq.Observable.
using System;
using System.Collections.Generic;
using Rx = System.Reactive.Linq;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<T> Return<T>(T value) { return Rx.Observable.Return(value); }

        public static IObservable<Unit> ReturnUnit() { return Rx.Observable.Return(Unit.Default); }

        public static IObservable<T> Empty<T>() { return Rx.Observable.Empty<T>(); }

        public static IObservable<T> Throw<T>(Exception error) { return Rx.Observable.Throw<T>(error); }

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Observable.Create(subscribe); }

        public static IObservable<T> Start<T>(Func<T> function)
        {
            return Rx.Observable.Start(function, Scheduler.DefaultSchedulers.AsyncConversions);
        }

        public static IObservable<Unit> Start(Action action)
        {
            return Rx.Observable.Start(() => { action(); return Unit.Default; }, Scheduler.DefaultSchedulers.AsyncConversions);
        }

        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            MainThreadDispatcher.EnsureInstance();
            return Rx.Observable.Timer(dueTime, Scheduler.MainThread);
        }

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) { return Rx.Observable.Merge(sources); }

        public static IObservable<T> Concat<T>(this IObservable<T> first, params IObservable<T>[] seconds)
        {
            var all = new List<IObservable<T>> { first };
            all.AddRange(seconds);
            return Rx.Observable.Concat(all);
        }

        public static IObservable<T> Concat<T>(this IEnumerable<IObservable<T>> sources) { return Rx.Observable.Concat(sources); }

        public static IObservable<T> ToObservable<T>(this IEnumerable<T> source) { return Rx.Observable.ToObservable(source); }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return Rx.Observable.Do(source, onNext); }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return Rx.Observable.Select(source, selector); }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Observable.Where(source, predicate); }

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return Rx.Observable.SelectMany(source, selector);
        }

        public static IObservable<IList<T>> ToList<T>(this IObservable<T> source) { return Rx.Observable.ToList(source); }

        public static IObservable<T> SubscribeOn<T>(this IObservable<T> source, System.Reactive.Concurrency.IScheduler scheduler)
        {
            return Rx.Observable.SubscribeOn(source, scheduler);
        }

        public static IObservable<T> First<T>(this IObservable<T> source) { return Rx.Observable.FirstAsync(source); }

        public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> errorHandler)
            where TException : Exception
        {
            return Rx.Observable.Catch(source, errorHandler);
        }

        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            MainThreadDispatcher.EnsureInstance();
            return Rx.Observable.Timeout(source, dueTime, Scheduler.MainThread);
        }

        public static T Wait<T>(this IObservable<T> source) { return Rx.Observable.Wait(source); }

        public static T Wait<T>(this IObservable<T> source, TimeSpan timeout)
        {
            return Rx.Observable.Wait(Rx.Observable.Timeout(source, timeout, System.Reactive.Concurrency.DefaultScheduler.Instance));
        }

        public static IObservable<TResult> Cast<TSource, TResult>(this IObservable<TSource> source)
        {
            return Rx.Observable.Select(source, x => (TResult)(object)x);
        }

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source)
        {
            return Rx.Observable.Select(source, _ => Unit.Default);
        }
    }
}
