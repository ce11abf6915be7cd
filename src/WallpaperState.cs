/// <summary>
/// State of a wallpaper piece, or of a door, which sits on the wall like one.
/// </summary>
public class WallpaperState : MapObjectState
{
	public bool IsWallpaperDoor;

	public WallpaperState(int profileId) : base(profileId)
	{
	}
}
