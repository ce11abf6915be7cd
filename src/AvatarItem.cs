/// <summary>
/// The map object that shows the player's avatar; AvatarManager dresses its SpineAvatar.
/// </summary>
public class AvatarItem : MapObjectController {

	/// <summary>
	/// The avatar skeleton under the object, or null when the view has none.
	/// </summary>
	public SpineAvatar SpineAvatar {
		get { return GetComponentInChildren<SpineAvatar>(true); }
	}
}
