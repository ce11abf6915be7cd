using UnityEngine;

/// <summary>
/// One animation event passed from an AnimationFeedbackTransmitter through its receiver:
/// the object that sent it and the event's argument (null for an empty event).
/// </summary>
public class AnimationEventData
{
    public AnimationEventData(GameObject sender, object argument)
    {
        Sender = sender;
        Argument = argument;
    }

    public GameObject Sender { get; private set; }
    public object Argument { get; private set; }
}
