/*
 * The saved state of one object on the map or in the storage: its uid, profile, rotation and
 * position. The map position is where the object was put; the snap position is that position on
 * whole tiles, and GetSnapPosition turns tiles into a local position under the map (one unit per
 * tile, x along x and y along z). The subclasses add what their kind of object keeps.
 */
using System;
using UnityEngine;

public class MapObjectState
{
	/// <summary>
	/// Where a placed object came from while it is being placed.
	/// </summary>
	public enum ObjectState
	{
		NONE,
		PLACED,
		FROM_SHOP,
		FROM_STORAGE
	}

	/// <summary>
	/// Length of one tile in local units.
	/// </summary>
	public const float TILE_SIZE = 1f;

	/// <summary>
	/// Position of an object that is not on the map.
	/// </summary>
	public static readonly Vector2 NO_POSITION = new Vector2(-1, -1);

	private string _uid;
	private Vector2 _mapPosition = NO_POSITION;
	private Vector2 _mapSnapPosition = NO_POSITION;

	public ObjectState ObjectPlacementState = ObjectState.NONE;

	/// <summary>
	/// The profile is looked up at once; it is null for an unknown id or before profiles exist.
	/// </summary>
	public MapObjectState(int profileId)
	{
		Profile = GameProfile.Instance != null ? GameProfile.Instance.GetProfile<MapObjectProfile>(profileId) : null;
		IsUnpacking = false;
		UnpackingEndTime = double.PositiveInfinity;
	}

	public MapObjectProfile Profile { get; private set; }

	public string Uid
	{
		get { return _uid; }
	}

	/// <summary>
	/// 0 to 3, quarter turns.
	/// </summary>
	public int Rotation { get; private set; }

	/// <summary>
	/// Footprint in tiles from the profile, before rotation; 1 without a profile.
	/// </summary>
	public int SizeX
	{
		get { return Profile != null ? Profile.SizeX : 1; }
	}

	public int SizeZ
	{
		get { return Profile != null ? Profile.SizeZ : 1; }
	}

	/// <summary>
	/// True while a bought object is still being unpacked (built).
	/// </summary>
	public bool IsUnpacking { get; set; }

	/// <summary>
	/// Server time the unpacking ends; infinity when not unpacking.
	/// </summary>
	public double UnpackingEndTime { get; set; }

	/// <summary>
	/// Makes the state a new object: a fresh uid and the given rotation.
	/// </summary>
	public virtual void SetupObject(int rotation)
	{
		_uid = NewUid();
		SetRotation(rotation);
	}

	/// <summary>
	/// Takes the uid of a saved or stored object.
	/// </summary>
	public void SetUid(string uid)
	{
		_uid = uid;
	}

	/// <summary>
	/// Any whole number; kept as 0 to 3 (5 gives 1, -1 gives 3).
	/// </summary>
	public void SetRotation(int rotation)
	{
		Rotation = ((rotation % 4) + 4) % 4;
	}

	/// <summary>
	/// Stores the position and snaps it to the nearest tile.
	/// </summary>
	public void SetMapPosition(Vector2 mapPosition)
	{
		_mapPosition = mapPosition;
		_mapSnapPosition = new Vector2(Mathf.Round(mapPosition.x), Mathf.Round(mapPosition.y));
	}

	public Vector2 GetMapPosition()
	{
		return _mapPosition;
	}

	/// <summary>
	/// Puts the object on a tile: both positions become the tile (rounded to whole numbers).
	/// </summary>
	public void SetMapSnapPosition(Vector2 tile)
	{
		_mapSnapPosition = new Vector2(Mathf.Round(tile.x), Mathf.Round(tile.y));
		_mapPosition = _mapSnapPosition;
	}

	public Vector2 GetMapSnapPosition()
	{
		return _mapSnapPosition;
	}

	/// <summary>
	/// Local position of the object's snap tile.
	/// </summary>
	public Vector3 GetSnapPosition()
	{
		return GetSnapPosition(_mapSnapPosition);
	}

	/// <summary>
	/// Local position of a tile: (x, 0, y) times the tile size.
	/// </summary>
	public Vector3 GetSnapPosition(Vector2 tile)
	{
		return new Vector3(tile.x * TILE_SIZE, 0f, tile.y * TILE_SIZE);
	}

	/// <summary>
	/// A uid no other object has.
	/// </summary>
	protected static string NewUid()
	{
		return Guid.NewGuid().ToString("N");
	}

	public override string ToString()
	{
		return string.Format("[{0} {1} P:{2} @{3} R:{4}]", GetType().Name, _uid,
			Profile != null ? Profile.ProfileId : 0, _mapSnapPosition, Rotation);
	}
}
