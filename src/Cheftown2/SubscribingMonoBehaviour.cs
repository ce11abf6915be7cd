using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cheftown2
{
    /// <summary>
    /// MonoBehaviour base that owns its Rx subscriptions. A subscription made while the component
    /// is enabled (in or after OnEnable, e.g. a menu subscribing in OnEnable) is disposed in
    /// OnDisable, so a re-enabled component does not listen twice; one made before that (in Awake,
    /// or while disabled) lasts until OnDestroy. Subclasses that override OnEnable, OnDisable or
    /// OnDestroy call the base method.
    /// </summary>
    public class SubscribingMonoBehaviour : MonoBehaviour
    {
        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();
        private readonly List<IDisposable> _enabledSubscriptions = new List<IDisposable>();
        private bool _subscriptionsEnabled;

        /// <summary>
        /// Subscribes onNext to source and keeps the subscription; the returned handle can end it
        /// earlier.
        /// </summary>
        protected IDisposable subscribe<T>(IObservable<T> source, Action<T> onNext)
        {
            IDisposable subscription = source.Subscribe(onNext);
            (_subscriptionsEnabled ? _enabledSubscriptions : _subscriptions).Add(subscription);
            return subscription;
        }

        /// <summary>
        /// Ends every subscription this component holds.
        /// </summary>
        protected void DisposeAll()
        {
            Dispose(_enabledSubscriptions);
            Dispose(_subscriptions);
        }

        protected virtual void OnEnable()
        {
            _subscriptionsEnabled = true;
        }

        protected virtual void OnDisable()
        {
            _subscriptionsEnabled = false;
            Dispose(_enabledSubscriptions);
        }

        protected virtual void OnDestroy()
        {
            _subscriptionsEnabled = false;
            DisposeAll();
        }

        private static void Dispose(List<IDisposable> subscriptions)
        {
            // Copied first: a disposed handler may not add to the list being emptied.
            var copy = subscriptions.ToArray();
            subscriptions.Clear();
            foreach (var subscription in copy)
            {
                subscription.Dispose();
            }
        }
    }
}
