/*
 * Records where a non-purchase unlock comes from and, optionally, the objective to meet. Delivery
 * and Quest return a new instance on every access, so setting Objective on one never affects
 * another.
 */
using System;

[Serializable]
public class OtherUnlock
{
    public OtherUnlockSource Source;
    public ObjectiveProfile Objective;
    public OtherUnlock(OtherUnlockSource source)
    {
        Source = source;
    }

    public static OtherUnlock Delivery
    {
        get { return new OtherUnlock(OtherUnlockSource.Delivery); }
    }

    public static OtherUnlock Quest
    {
        get { return new OtherUnlock(OtherUnlockSource.Quest); }
    }
}
