/// <summary>
/// A piece hung on a wall section: wallpaper or a door (the wallpaper layer), or a window or wall
/// decoration (the decoration layer). The rotation tells the wall: 1 for the X wall, 0 for the Z
/// wall. Pieces live in the map's wall layer (TileMapController.SaveWallpaperToMap).
/// </summary>
public class WallpaperController : MapObjectController {

	/// <summary>
	/// Windows and decorations keep their own state kinds, so this is null for them.
	/// </summary>
	public WallpaperState WallpaperState {
		get { return state as WallpaperState; }
	}

	/// <summary>
	/// True for wallpaper and doors, false for windows and wall decorations.
	/// </summary>
	public bool IsWallpaper {
		get { return state is WallpaperState; }
	}

}
