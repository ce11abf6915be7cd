/// <summary>
/// The map object that shows the player's avatar; AvatarManager dresses its SpineAvatar. A tap
/// opens the avatar menu (the guide indicator of AvatarItemIndicatorLevel points here).
/// </summary>
public class AvatarItem : MapObjectController {

	/// <summary>
	/// The avatar skeleton under the object, or null when the view has none.
	/// </summary>
	public SpineAvatar SpineAvatar {
		get { return GetComponentInChildren<SpineAvatar>(true); }
	}

	public override void OnTap(UnityEngine.EventSystems.PointerEventData data, UnityEngine.GameObject exactObjectTapped = null) {
		base.OnTap(data, exactObjectTapped);
		AvatarMenu.Create().Open();
	}
}
