/*
 * What is on the player's map: the states of the placed objects and the areas unlocked so far.
 * GameState owns the one instance; the save fills it.
 */
using System.Collections.Generic;
using System.Linq;

public class TileMapState
{
	private readonly List<MapObjectState> _mapObjects = new List<MapObjectState>();
	private readonly List<int> _unlockedAreas = new List<int>();

	/// <summary>
	/// Starts the map over: no objects and no unlocked areas, ready for a save to fill.
	/// </summary>
	public void load()
	{
		_mapObjects.Clear();
		_unlockedAreas.Clear();
	}

	/// <summary>
	/// The placed objects in the order they were added; a new list each call.
	/// </summary>
	public List<MapObjectState> GetAllMapObjects()
	{
		return new List<MapObjectState>(_mapObjects);
	}

	/// <summary>
	/// The placed objects that are a T, subclasses included.
	/// </summary>
	public List<T> GetAllMapObjects<T>() where T : MapObjectState
	{
		return _mapObjects.OfType<T>().ToList();
	}

	/// <summary>
	/// Adds a placed object; a state already present is not added twice.
	/// </summary>
	public void AddMapObject(MapObjectState state)
	{
		if (state != null && !_mapObjects.Contains(state))
		{
			_mapObjects.Add(state);
		}
	}

	/// <summary>
	/// Takes an object off the map state; returns whether it was there.
	/// </summary>
	public bool RemoveMapObject(MapObjectState state)
	{
		return _mapObjects.Remove(state);
	}

	public void AddUnlockedArea(int areaId)
	{
		if (!_unlockedAreas.Contains(areaId))
		{
			_unlockedAreas.Add(areaId);
		}
	}

	public bool IsAreaUnlocked(int areaId)
	{
		return _unlockedAreas.Contains(areaId);
	}

	/// <summary>
	/// Area profile ids in the order they were unlocked.
	/// </summary>
	public List<int> UnlockedAreas
	{
		get { return new List<int>(_unlockedAreas); }
	}
}
