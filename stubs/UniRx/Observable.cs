// Stand-in for UniRx's Observable (UniRx): the factories and operators the game calls through
// `using UniRx;`, handed on to System.Reactive. Timers and retry delays run on game time (the
// scheduler MainThreadDispatcher advances each frame); Start runs its function in the next frame.
using System;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Emits 0 and completes once dueTime of game time has passed since subscription.</summary>
        public static System.IObservable<long> Timer(TimeSpan dueTime) =>
            Rx.Defer(() => Rx.Timer(MainThreadDispatcher.GameTimeIn(dueTime), MainThreadDispatcher.Scheduler));

        /// <summary>Runs the function in the next frame and emits its result.</summary>
        public static System.IObservable<T> Start<T>(Func<T> function) => Rx.Start(function, MainThreadDispatcher.Scheduler);

        public static System.IObservable<TResult> Select<T, TResult>(this System.IObservable<T> source, Func<T, TResult> selector) =>
            Rx.Select(source, selector);

        public static System.IObservable<T> Where<T>(this System.IObservable<T> source, Func<T, bool> predicate) =>
            Rx.Where(source, predicate);

        public static System.IObservable<T> Take<T>(this System.IObservable<T> source, int count) => Rx.Take(source, count);

        /// <summary>Follows the latest inner observable.</summary>
        public static System.IObservable<T> Switch<T>(this System.IObservable<System.IObservable<T>> sources) => Rx.Switch(sources);

        /// <summary>On a TException: calls onError, waits delay (game time) and subscribes again, without limit.</summary>
        public static System.IObservable<T> OnErrorRetry<T, TException>(this System.IObservable<T> source, Action<TException> onError, TimeSpan delay)
            where TException : Exception => OnErrorRetry(source, onError, int.MaxValue, delay);

        /// <summary>On a TException: calls onError, waits delay (game time) and subscribes again, up to retryCount times;
        /// then the error goes on. Other errors go on at once.</summary>
        public static System.IObservable<T> OnErrorRetry<T, TException>(this System.IObservable<T> source, Action<TException> onError, int retryCount, TimeSpan delay)
            where TException : Exception
        {
            System.IObservable<T> Attempt(int retriesLeft) =>
                Rx.Catch<T, TException>(source, ex =>
                {
                    onError(ex);
                    if (retriesLeft <= 0) return Rx.Throw<T>(ex);
                    return Rx.SelectMany(Timer(delay), _ => Attempt(retriesLeft - 1));
                });
            return Attempt(retryCount);
        }

        /// <summary>A ReactiveProperty that takes every value the source emits.</summary>
        public static ReactiveProperty<T> ToReactiveProperty<T>(this System.IObservable<T> source) => new ReactiveProperty<T>(source);

        /// <summary>The source as UniRx's IObservable.</summary>
        public static IObservable<T> AsObservable<T>(this System.IObservable<T> source) => new Wrapper<T>(source);

        sealed class Wrapper<T> : IObservable<T>
        {
            readonly System.IObservable<T> source;
            public Wrapper(System.IObservable<T> source) { this.source = source; }
            public IDisposable Subscribe(IObserver<T> observer) => source.Subscribe(observer);
        }
    }
}
