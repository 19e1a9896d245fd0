// Stand-in for UniRx's ISubject<T> and Subject<T>, handed on to System.Reactive's Subject<T>.
using System;

namespace UniRx
{
    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    public class Subject<T> : ISubject<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

        public bool HasObservers { get { return inner.HasObservers; } }

        public void OnNext(T value) { inner.OnNext(value); }
        public void OnError(Exception error) { inner.OnError(error); }
        public void OnCompleted() { inner.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
        public void Dispose() { inner.Dispose(); }
    }
}
