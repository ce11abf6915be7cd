namespace ELVIVEX
{
	/// <summary>
	/// One wall section to report in GameMessage.CreateWallPlaced: its map position, orientation
	/// and wallpaper profile.
	/// </summary>
	public class WallPlaced
	{
		public WallPlaced(int x, int y, int o, int wallpaperId)
		{
			X = x;
			Y = y;
			O = o;
			WallpaperId = wallpaperId;
		}

		public int X { get; set; }
		public int Y { get; set; }

		/// <summary>
		/// Orientation, as the map stores it.
		/// </summary>
		public int O { get; set; }

		public int WallpaperId { get; set; }
	}
}
