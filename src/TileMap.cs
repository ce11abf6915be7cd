using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What sits where on the map grid: placed objects (found by uid or by any tile of their
/// footprint), floor tiles and wall pieces. Footprints come from the states: SizeX by SizeZ from
/// the snap position, with the sides swapped for odd rotations.
/// </summary>
public class TileMap {

	private readonly int width;
	private readonly int height;

	private readonly List<MapObjectController> objects = new List<MapObjectController>();
	private readonly TileController[,] tiles;
	private readonly List<WallpaperController> wallPieces = new List<WallpaperController>();

	public TileMap(int width, int height) {
		this.width = width;
		this.height = height;
		tiles = new TileController[width, height];
	}

	public int Width {
		get { return width; }
	}

	public int Height {
		get { return height; }
	}

	public IEnumerable<MapObjectController> Objects {
		get { return objects; }
	}

	public void AddObject(MapObjectController mapObject) {
		if (!objects.Contains(mapObject)) {
			objects.Add(mapObject);
		}
	}

	public void RemoveObject(MapObjectController mapObject) {
		objects.Remove(mapObject);
	}

	/// <summary>
	/// Null when no object on the map has the uid.
	/// </summary>
	public MapObjectController GetMapObjectForUid(string uid) {
		foreach (MapObjectController mapObject in objects) {
			if (mapObject != null && mapObject.State != null && mapObject.State.Uid == uid) {
				return mapObject;
			}
		}
		return null;
	}

	/// <summary>
	/// The object whose footprint covers the tile, or null; an object given as except is passed over.
	/// </summary>
	public MapObjectController GetObjectOnMapPosition(int x, int y, MapObjectController except = null) {
		foreach (MapObjectController mapObject in objects) {
			if (mapObject != null && mapObject != except && mapObject.State != null && Covers(mapObject.State, mapObject.State.GetMapSnapPosition(), x, y)) {
				return mapObject;
			}
		}
		return null;
	}

	/// <summary>
	/// True when the object's footprint at the position lies inside the map and no other object
	/// covers any of its tiles.
	/// </summary>
	public bool IsSnapPossible(MapObjectController mapObject, Vector2 position) {
		Vector2 size = Footprint(mapObject.State);
		int x0 = (int)position.x;
		int y0 = (int)position.y;
		if (x0 < 0 || y0 < 0 || x0 + size.x > width || y0 + size.y > height) {
			return false;
		}
		for (int x = x0; x < x0 + size.x; x++) {
			for (int y = y0; y < y0 + size.y; y++) {
				if (GetObjectOnMapPosition(x, y, mapObject) != null) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Lays the tile at its snap position and returns the tile it replaced (or null).
	/// </summary>
	public TileController SetTile(TileController tile) {
		Vector2 position = tile.State.GetMapSnapPosition();
		int x = (int)position.x;
		int y = (int)position.y;
		if (!InBounds(x, y)) {
			return null;
		}
		TileController old = tiles[x, y];
		tiles[x, y] = tile;
		return old;
	}

	/// <summary>
	/// Hangs the piece and returns the piece of the same layer (wallpaper or decoration) it
	/// replaced on that wall section and side, or null.
	/// </summary>
	public WallpaperController SetWallpaper(WallpaperController piece) {
		WallpaperController old = GetWallpaper(piece.State.GetMapPosition(), piece.State.Rotation, piece.IsWallpaper);
		if (old != null) {
			wallPieces.Remove(old);
		}
		wallPieces.Add(piece);
		return old;
	}

	/// <summary>
	/// The wallpaper (or, with wallpaper false, the decoration) on a wall section and side.
	/// </summary>
	public WallpaperController GetWallpaper(Vector2 position, int rotation, bool wallpaper = true) {
		foreach (WallpaperController piece in wallPieces) {
			if (piece != null && piece.State.GetMapPosition() == position && piece.State.Rotation == rotation && piece.IsWallpaper == wallpaper) {
				return piece;
			}
		}
		return null;
	}

	/// <summary>
	/// The tile under a screen point: the middle of the screen is the tile under the camera pivot,
	/// and the screen spans half the camera distance in tiles across its width. A tile's position
	/// is its centre.
	/// </summary>
	public Vector2 ScreenToTileCoordinates(Vector3 screenPosition) {
		CameraController cameraController = CameraController.Instance;
		Vector3 pivot = TileMapController.Instance.MapRoot.InverseTransformPoint(cameraController.transform.position);
		float tilesAcross = cameraController.GetCameraDistance() * 0.5f;
		float dx = (screenPosition.x / Mathf.Max(1, Screen.width) - 0.5f) * tilesAcross;
		float dy = (screenPosition.y / Mathf.Max(1, Screen.height) - 0.5f) * tilesAcross * Screen.height / Mathf.Max(1, Screen.width);
		int x = Mathf.Clamp(Mathf.RoundToInt(pivot.x + dx), 0, width - 1);
		int y = Mathf.Clamp(Mathf.RoundToInt(pivot.z + dy), 0, height - 1);
		return new Vector2(x, y);
	}

	/// <summary>
	/// World position on the map under a screen point.
	/// </summary>
	public Vector3 ScreenToMapPosition(Vector2 screenPosition) {
		return TileMapController.Instance.MapToWorldPosition(ScreenToTileCoordinates(screenPosition));
	}

	private bool InBounds(int x, int y) {
		return x >= 0 && y >= 0 && x < width && y < height;
	}

	private static Vector2 Footprint(MapObjectState state) {
		int sizeX = Mathf.Max(1, state.SizeX);
		int sizeZ = Mathf.Max(1, state.SizeZ);
		return state.Rotation % 2 == 1 ? new Vector2(sizeZ, sizeX) : new Vector2(sizeX, sizeZ);
	}

	private static bool Covers(MapObjectState state, Vector2 position, int x, int y) {
		if (position.x <= -1f) {
			return false;
		}
		Vector2 size = Footprint(state);
		return x >= position.x && x < position.x + size.x && y >= position.y && y < position.y + size.y;
	}
}
