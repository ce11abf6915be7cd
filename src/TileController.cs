/// <summary>
/// A floor tile. Tiles live in the map's floor layer (TileMapController.SaveTileToMap), not among
/// the placed objects.
/// </summary>
public class TileController : MapObjectController {

	#region States and references

	public TileState State {
		get { return (TileState)state; }
		set { base.State = value; }
	}

	#endregion
}
