using UnityEngine;

/// <summary>
/// Call methods from this class to transmit information to a animation event receiver.
/// Used to send animation feedback and events. Used extensively by spine UI character to report
/// on animation state.
/// </summary>
public class AnimationFeedbackTransmitter : MonoBehaviour
{
    /// The receiver to notify when our animation events are fired.
    public AnimationFeedbackReceiver Receiver;

	void Awake () {
	
	}

    /// <summary>
    /// Every FireEvent method funnels into this one; with no Receiver assigned, the event is
    /// silently dropped.
    /// </summary>
    private void TransmitEvent(object argument)
    {
        // No receiver no action
        if (Receiver == null)
            return;

        // Transmit the animation event.
        Receiver.ReceiveEvent(this.gameObject, argument);
    }

    /// <summary>
    /// Transmit an animation event to listeners with a string argument.
    /// </summary>
    /// <param name="argument"></param>
    public void FireEventString(string argument)
    {
        TransmitEvent(argument);
    }

    /// <summary>
    /// Transmit an animation event to listeners with an bool argument.
    /// </summary>
    /// <param name="argument"></param>
    public void FireEventBool(bool argument)
    {
        TransmitEvent(argument);
    }

    /// <summary>
    /// Transmit an animation event to listeners with an int argument.
    /// </summary>
    /// <param name="argument"></param>
    public void FireEventInt(int argument)
    {
        // Bool, int and float arguments reach listeners boxed as object, so listeners must unbox
        // to the exact type the sending method used.
        TransmitEvent(argument);
    }

    /// <summary>
    /// Transmit an animation event to listeners with a float argument.
    /// </summary>
    /// <param name="argument"></param>
    public void FireEventFloat(float argument)
    {
        TransmitEvent(argument);
    }

    /// <summary>
    /// Transmit an animation event to listeners with a game object argument.
    /// </summary>
    /// <param name="argument"></param>
    public void FireEventGameObject(GameObject argument)
    {
        // A null GameObject is passed on as is, so listeners cannot tell it apart from
        // FireEmptyEvent.
        TransmitEvent(argument);
    }

    /// <summary>
    /// Transmit an animation event to listeners with no argument.
    /// </summary>
    public void FireEmptyEvent()
    {
        // Listeners receive null as the argument for this event.
        TransmitEvent(null);
    }
}
