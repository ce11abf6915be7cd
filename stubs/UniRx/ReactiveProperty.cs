// Stand-in for UniRx's ReactiveProperty<T> (UniRx): a value that notifies its subscribers when it
// changes. Setting a value equal to the current one notifies nobody; a subscriber gets the current
// value at once, then each change. Built on System.Reactive's BehaviorSubject.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        readonly BehaviorSubject<T> subject;
        readonly IDisposable sourceSubscription;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue) { subject = new BehaviorSubject<T>(initialValue); }

        /// <summary>Takes every value the source emits, from now on.</summary>
        public ReactiveProperty(System.IObservable<T> source) : this(default(T))
        {
            sourceSubscription = source.Subscribe(v => Value = v, subject.OnError, () => { });
        }

        public T Value
        {
            get => subject.Value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(subject.Value, value)) return;
                subject.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer) => subject.Subscribe(observer);

        public void Dispose()
        {
            sourceSubscription?.Dispose();
            subject.OnCompleted();
        }

        public override string ToString() => Value == null ? "(null)" : Value.ToString();
    }
}
