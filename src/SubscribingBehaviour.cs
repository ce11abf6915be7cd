using System;
using System.Collections.Generic;

/// <summary>
/// Base for plain (non-MonoBehaviour) controllers that own Rx subscriptions, such as
/// NoticeBoardController and FreebieController: subscribe keeps each subscription until
/// DisposeAll ends them together.
/// </summary>
public class SubscribingBehaviour
{
    private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

    /// <summary>
    /// Subscribes onNext to source and keeps the subscription; the returned handle can end it
    /// earlier.
    /// </summary>
    protected IDisposable subscribe<T>(IObservable<T> source, Action<T> onNext)
    {
        IDisposable subscription = source.Subscribe(onNext);
        _subscriptions.Add(subscription);
        return subscription;
    }

    /// <summary>
    /// Ends every subscription made so far; later subscribe calls start a new set.
    /// </summary>
    protected void DisposeAll()
    {
        var copy = _subscriptions.ToArray();
        _subscriptions.Clear();
        foreach (var subscription in copy)
        {
            subscription.Dispose();
        }
    }
}
