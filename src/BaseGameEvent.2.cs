using System.Collections.Generic;
using Rabbit;
using Cheftown2;

/// <summary>
/// A basic game event. A dictionary is used to store parameter so we do not have to declare one class
/// for each event type.
/// </summary>
public class BaseGameEvent : ILogEvent
{
    /// <summary>
    /// Uid and InfoDict stay null; Amount defaults to 1, as in the other constructor.
    /// </summary>
    public BaseGameEvent()
    {
        ProfileId = 0;
        InfoDict  = null;
        Amount    = 1;
    }

    public BaseGameEvent(int profileId, InfoDictionary infoDict = null, int amount = 1, string uid = null)
    {
        ProfileId = profileId;
        // The caller's dictionary reference is kept, so later edits to it show up in this event.
        InfoDict  = infoDict;
        Amount    = amount;
        Uid       = uid;
    }

    public int ProfileId
    {
        get;
        private set;
    }

    public Dictionary<string, string> InfoDict
    {
        get;
        private set;
    }

    public int Amount
    {
        get;
        private set;
    }

    public virtual bool ShouldLogEvent
    {
        get
        {
            // Subclasses override this to skip logging; the base always logs.
            return true;
        }
    }

	public string  Uid{ get; private set; }
}
