using System.Collections.Generic;
using Cheftown2;

/// <summary>
/// Base analytics event carrying a profile id, an info dictionary, an amount and a uid.
/// ShouldLogEvent is always true here; subclasses can override it to suppress an event.
/// </summary>
public class BaseGameEvent : ILogEvent
{
    #region properties

    /// <summary>
    /// Gets the profile id.
    /// </summary>
    /// <value>The profile id.</value>
    public int ProfileId { get; private set; }

    /// <summary>
    /// Gets the info dictionary.
    /// </summary>
    /// <value>The info dictionary.</value>
    public Dictionary<string, string> InfoDict { get; private set; }

    /// <summary>
    /// Gets the amount.
    /// </summary>
    /// <value>The amount.</value>
    public int Amount { get; private set; }

    /// <summary>
    /// Gets the uid.
    /// </summary>
    /// <value>The uid.</value>
    public string Uid { get; private set; }

    /// <summary>
    /// Gets a value indicating whether this <see cref="BaseGameEvent"/> should log event.
    /// </summary>
    /// <value><c>true</c> if should log event; otherwise, <c>false</c>.</value>
    public virtual bool ShouldLogEvent
    {
        // Virtual so derived events can return false.
        get { return true; }
    }

    #endregion

    #region public functions

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseGameEvent"/> class.
    /// </summary>
    public BaseGameEvent()
    {
        // The parameterless constructor gives profile 0, no info dictionary, amount 1 and a null
        // Uid.
        ProfileId = 0;
        InfoDict = null;
        Amount = 1;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseGameEvent"/> class.
    /// </summary>
    /// <param name="profileId">Profile identifier.</param>
    /// <param name="infoDict">Info dict.</param>
    /// <param name="amount">Amount.</param>
    /// <param name="uid">Uid.</param>
    public BaseGameEvent(int profileId, InfoDictionary infoDict = null, int amount = 1, string uid = null)
    {
        ProfileId = profileId;
        // The info dictionary is stored as given, so changes the caller makes later are visible
        // through InfoDict.
        InfoDict = infoDict;
        Amount = amount;
        Uid = uid;
    }

    #endregion
}
