using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

/// <summary>
/// The game's event bus (EventManager.EventBus). Publish hands a message to everyone who called
/// Receive for its class or for one of its base classes, so Receive&lt;Objective&gt;() also hears a
/// QuestObjective; each publish is logged through the given logger. Receivers are called in the
/// order they subscribed, within the Publish call.
/// </summary>
public class LoggingMessageBroker
{
    private readonly Log _log;
    private readonly HashSet<Type> _quietTypes;
    /// <summary>
    /// One subject per received class, made on the first Receive, and a pusher that hands it an
    /// untyped message.
    /// </summary>
    private readonly Dictionary<Type, object> _subjects = new Dictionary<Type, object>();
    private readonly Dictionary<Type, Action<object>> _pushers = new Dictionary<Type, Action<object>>();

    /// <summary>
    /// quietTypes: message classes published without a log line; null logs every message.
    /// </summary>
    public LoggingMessageBroker(Log log, IEnumerable<Type> quietTypes)
    {
        _log = log;
        _quietTypes = quietTypes != null ? new HashSet<Type>(quietTypes) : new HashSet<Type>();
    }

    public void Publish<T>(T message)
    {
        Type type = message != null ? message.GetType() : typeof(T);
        if (_log != null && !_quietTypes.Contains(type))
        {
            _log.D("PUBLISH {0}", message != null ? message.ToString() : typeof(T).Name + " (null)");
        }

        // Most derived class first, then each base class up to (not including) object.
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            Deliver(t, message);
        }
        if (typeof(T).IsInterface)
        {
            Deliver(typeof(T), message);
        }
    }

    public IObservable<T> Receive<T>()
    {
        return GetSubject<T>();
    }

    private void Deliver(Type type, object message)
    {
        Action<object> push;
        if (_pushers.TryGetValue(type, out push)) push(message);
    }

    private Subject<T> GetSubject<T>()
    {
        object subject;
        if (!_subjects.TryGetValue(typeof(T), out subject))
        {
            var created = new Subject<T>();
            subject = created;
            _subjects[typeof(T)] = created;
            _pushers[typeof(T)] = m => created.OnNext((T)m);
        }
        return (Subject<T>)subject;
    }
}
