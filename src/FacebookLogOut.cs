/*
 * Event type whose ShouldLogEvent getter always returns true.
 */
using UnityEngine;

public class FacebookLogOut : Cheftown2.ILogEvent
{
    public FacebookLogOut() { }

    public bool ShouldLogEvent {
        get {
            return true;
        }
    }
}
