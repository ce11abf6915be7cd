using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds time offsets set in the inspector; all start at zero.
/// </summary>
public class Debugger : MonoBehaviour {
	
    public int      AddedDays   = 0;
    public int      AddedHours  = 0;
    public int      AddedMinutes= 0;
    public int      AddedSeconds = 0;

}
