/*
 * The save's achievements section; the game reads the freebie events already collected from it.
 */
using System.Collections.Generic;

public class Achievements
{
	/// <summary>
	/// Set false before a save's achievements load and true when they did.
	/// </summary>
	public bool DidLoad;

	/// <summary>
	/// Profile ids of the freebie events whose rewards were collected.
	/// </summary>
	public List<int> FreebieEventsCollected = new List<int>();

	/// <summary>
	/// Reads freebieEventsCollected (an array of ids); a missing section leaves the list empty.
	/// Sets DidLoad.
	/// </summary>
	public void LoadAchievements(JSONObject json)
	{
		FreebieEventsCollected.Clear();
		if (json != null && json.IsObject)
		{
			foreach (JSONObject id in json.GetObjectField("freebieEventsCollected", JSONObject.Type.ARRAY).list)
			{
				FreebieEventsCollected.Add((int)id.i);
			}
		}
		DidLoad = true;
	}
}
