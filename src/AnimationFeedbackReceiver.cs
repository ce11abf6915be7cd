using UnityEngine;
using UniRx;

/// <summary>
/// Receives animation events from an animation feedback transmitter and transmits them
/// to listeners using the OnAnimationEventFired IObservable.
/// </summary>
public class AnimationFeedbackReceiver : MonoBehaviour
{
    public delegate void AnimationEventFired(GameObject sender, object argument);

    /// <summary>
    /// Null while nobody subscribes; ReceiveEvent checks this before invoking.
    /// </summary>
    public event AnimationEventFired OnAnimationEventFired;

    private void Awake()
    {
    }

    // Called by the AnimationFeedbackTransmitter
    public void ReceiveEvent(GameObject sender, object arg)
    {
        // Send the event to our listeners.
        if (OnAnimationEventFired != null)
            OnAnimationEventFired(sender, arg);
        
        // Get the trigger and pass the event.
        var trigger = this.GetOrAddComponent<ObservableAnimationEventFiredTrigger>();
        // Every event reaches both the plain event and the UniRx trigger, the plain event first.
        trigger.FireEvent(sender, arg);
    }

    /// <summary>
    /// Get the UniRX observable that fires when a animation message is sent
    /// via the AnimationFeedbackTransmitter.
    /// </summary>
    /// <returns></returns>
    public IObservable<AnimationEventData> OnAnimationEventFiredAsObservable()
    {
        // Subscribing and ReceiveEvent both go through GetOrAddComponent, so they share one
        // trigger on this object.
        var trigger = this.GetOrAddComponent<ObservableAnimationEventFiredTrigger>();
        return trigger.OnAnimationEventFiredAsObservable();
    }
}
