using Cheftown2;
using UnityEngine;

/// <summary>
/// Owns the restaurant map: the root every map object is placed under and the TileMap that knows
/// which object, floor tile or wall piece sits where. Saving an object also records its state in
/// the game's TileMapState and announces it on the event bus. A visit starts on an empty map.
/// </summary>
public class TileMapController : SubscribingMonoBehaviour {

	private static readonly Log log = Log.GetLogger("TileMap");

	static TileMapController instance;

	/// <summary>
	/// Width and height of the map in tiles.
	/// </summary>
	public Vector2 dimensions = new Vector2(50, 50);

	private TileMap map;

	/// <summary>
	/// The map controller of the loaded scene; when none is loaded, one is made.
	/// </summary>
	public static TileMapController Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<TileMapController>();
			}
			if (instance == null) {
				instance = new GameObject("TileMap").AddComponent<TileMapController>();
			}
			return instance;
		}
	}

	public TileMap Map {
		get {
			if (map == null) {
				map = new TileMap((int)dimensions.x, (int)dimensions.y);
			}
			return map;
		}
	}

	/// <summary>
	/// Parent of the map objects; their local positions are map positions.
	/// </summary>
	public Transform MapRoot {
		get { return transform; }
	}

	void Awake() {
		if (instance == null) {
			instance = this;
		}
		subscribe<VisitStarting>(EventManager.EventBus.Receive<VisitStarting>(), _ => Clear());
	}

	/// <summary>
	/// Takes the player's own restaurant off the map, with its customers, and empties its map state.
	/// </summary>
	private void Clear() {
		GameState.Instance.TileMapState.load();
		map = null;
		for (int i = MapRoot.childCount - 1; i >= 0; i--) {
			Destroy(MapRoot.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Puts the object on the map at its state's tile, records its state for saving and publishes
	/// TileMapObjectAdded.
	/// </summary>
	public void SaveMapObject(MapObjectController mapObject) {
		AddMapObjectToMap(mapObject);
		mapObject.transform.localPosition = mapObject.State.GetSnapPosition(mapObject.State.GetMapSnapPosition());
		GameState.Instance.TileMapState.AddMapObject(mapObject.State);
		EventManager.EventBus.Publish(new TileMapObjectAdded(mapObject.State));
	}

	/// <summary>
	/// Puts the object on the map only; its state is recorded by the caller. The object is renamed,
	/// since a saved uid is often set after creation.
	/// </summary>
	public void AddMapObjectToMap(MapObjectController mapObject) {
		if (mapObject.transform.parent != MapRoot) {
			mapObject.transform.SetParent(MapRoot, false);
		}
		mapObject.RefreshName();
		Map.AddObject(mapObject);
	}

	/// <summary>
	/// Takes the object off the map and out of the saved map state; its GameObject stays.
	/// </summary>
	public void RemoveObjectFromMap(MapObjectController mapObject) {
		Map.RemoveObject(mapObject);
		GameState.Instance.TileMapState.RemoveMapObject(mapObject.State);
	}

	/// <summary>
	/// Lays a floor tile at its snap position, replacing the tile there.
	/// </summary>
	public void SaveTileToMap(TileController tile) {
		if (tile == null) {
			log.W("SaveTileToMap: not a tile");
			return;
		}
		Map.RemoveObject(tile);
		TileController old = Map.SetTile(tile);
		if (old != null && old != tile) {
			Destroy(old.gameObject);
		}
		tile.transform.localPosition = tile.State.GetSnapPosition(tile.State.GetMapSnapPosition());
	}

	/// <summary>
	/// Hangs a wall piece (wallpaper, door, window or wall decoration) on its wall section,
	/// replacing the piece there.
	/// </summary>
	public void SaveWallpaperToMap(WallpaperController wallpaper) {
		if (wallpaper == null) {
			log.W("SaveWallpaperToMap: not a wall piece");
			return;
		}
		WallpaperController old = Map.SetWallpaper(wallpaper);
		if (old != null && old != wallpaper) {
			Destroy(old.gameObject);
		}
		wallpaper.transform.localPosition = wallpaper.State.GetSnapPosition(wallpaper.State.GetMapSnapPosition());
	}

	/// <summary>
	/// World position of a map tile, matching MapObjectState.GetSnapPosition.
	/// </summary>
	public Vector3 MapToWorldPosition(Vector2 mapPosition) {
		return MapRoot.TransformPoint(new Vector3(mapPosition.x * MapObjectState.TILE_SIZE, 0f, mapPosition.y * MapObjectState.TILE_SIZE));
	}
}
