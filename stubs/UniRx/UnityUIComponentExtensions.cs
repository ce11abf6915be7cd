// Stand-in for UniRx's UnityUIComponentExtensions (UniRx): UI events as observables.
using System;
using System.Reactive.Disposables;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        /// <summary>Emits the field's text each time an edit ends (onEndEdit).</summary>
        public static System.IObservable<string> OnEndEditAsObservable(this InputField inputField) =>
            Rx.Create<string>(observer =>
            {
                UnityAction<string> handler = observer.OnNext;
                inputField.onEndEdit.AddListener(handler);
                return Disposable.Create(() => inputField.onEndEdit.RemoveListener(handler));
            });
    }
}
