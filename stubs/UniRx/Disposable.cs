// Stand-in for UniRx's Disposable helpers, handed on to System.Reactive.Disposables.
using System;

namespace UniRx
{
    public static class Disposable
    {
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;
    }
}
