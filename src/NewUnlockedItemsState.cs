/*
 * The map objects the player's level has unlocked but the player has not looked at yet, so the
 * shop can mark them "new". Items looked at are remembered in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NewUnlockedItemsState
{
	private const string PP_SEEN_KEY = "newItemsPrefKey";

	private readonly HashSet<int> _seen = new HashSet<int>();
	private readonly List<int> _newItems = new List<int>();

	/// <summary>
	/// Reads the items already seen and collects the new ones: map objects unlocked above level 1
	/// and up to the player's level that were not seen.
	/// </summary>
	public void Init()
	{
		_seen.Clear();
		string saved = PlayerPrefs.GetString(PP_SEEN_KEY, string.Empty);
		foreach (string id in saved.Split(','))
		{
			int parsed;
			if (int.TryParse(id, out parsed))
			{
				_seen.Add(parsed);
			}
		}

		int level = PlayerState.Instance.Stats.Level;
		_newItems.Clear();
		_newItems.AddRange(GameProfile.Instance.GetAllProfiles<MapObjectProfile>()
			.Where(p => p.LevelUnlock > 1 && p.LevelUnlock <= level && !_seen.Contains(p.ProfileId))
			.Select(p => p.ProfileId));
	}

	public IEnumerable<int> NewItems
	{
		get { return _newItems; }
	}

}
