/*
 * Holds day, hour, minute and second offsets as inspector fields.
 */
using Cheftown2;
using UnityEngine;
public class Debugger : MonoBehaviour
{
	public int AddedDays;
	public int AddedHours;
	public int AddedMinutes;
	public int AddedSeconds;

}
