// Stand-in for UniRx's ObservableWWW (UniRx): a WWW request as an observable that emits the
// finished WWW, or fails with WWWErrorException when the request ends in an error. The request is
// made on subscription and checked once a frame.
using System;
using System.Collections;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObservableWWW
    {
        public static System.IObservable<WWW> GetWWW(string url) =>
            Rx.Create<WWW>(observer =>
            {
                var cancel = new BooleanDisposable();
                MainThreadDispatcher.StartUpdateMicroCoroutine(Fetch(url, observer, cancel));
                return cancel;
            });

        static IEnumerator Fetch(string url, IObserver<WWW> observer, BooleanDisposable cancel)
        {
            var www = new WWW(url);
            while (!www.isDone && !cancel.IsDisposed) yield return null;
            if (cancel.IsDisposed) yield break;
            if (!string.IsNullOrEmpty(www.error)) observer.OnError(new WWWErrorException(url, www.error));
            else { observer.OnNext(www); observer.OnCompleted(); }
        }
    }

    /// <summary>The error of a WWW request that failed.</summary>
    public class WWWErrorException : Exception
    {
        public WWWErrorException(string url, string error) : base(error + " (" + url + ")") { }
    }
}
