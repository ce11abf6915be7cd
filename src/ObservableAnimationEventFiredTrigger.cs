using System.Reactive.Subjects;
using UnityEngine;
using UniRx;

/// <summary>
/// UniRx trigger for animation events: AnimationFeedbackReceiver fires each event it receives
/// here, and every subscriber of OnAnimationEventFiredAsObservable gets it. The stream completes
/// when the object is destroyed.
/// </summary>
public class ObservableAnimationEventFiredTrigger : MonoBehaviour
{
    private Subject<AnimationEventData> _onAnimationEventFired;

    /// <summary>
    /// Passes one event on to the subscribers; does nothing while nobody subscribes.
    /// </summary>
    public void FireEvent(GameObject sender, object argument)
    {
        if (_onAnimationEventFired != null)
            _onAnimationEventFired.OnNext(new AnimationEventData(sender, argument));
    }

    /// <summary>
    /// The events fired on this object from now on.
    /// </summary>
    public IObservable<AnimationEventData> OnAnimationEventFiredAsObservable()
    {
        if (_onAnimationEventFired == null)
            _onAnimationEventFired = new Subject<AnimationEventData>();
        return _onAnimationEventFired.AsObservable();
    }

    private void OnDestroy()
    {
        if (_onAnimationEventFired != null)
            _onAnimationEventFired.OnCompleted();
    }
}
