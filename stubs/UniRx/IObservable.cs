// Stand-in for UniRx's own IObservable<T> (UniRx), which game files name with only `using UniRx;`
// in scope. It is System's IObservable<T>, so every System.Reactive operator takes it.
// Code that imports both System and UniRx must write System.IObservable<T> (or UniRx.IObservable<T>).
namespace UniRx
{
    public interface IObservable<out T> : System.IObservable<T>
    {
    }
}
