using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Routes touches on the map. In normal mode a tap or long tap goes to the map object touched; in
/// another mode (placing an object) everything goes to the mode's TapHandler. EnterNormalMode ends
/// such a mode and raises OnNormalModeEntered.
/// </summary>
public class TouchController {

	static TouchController instance;

	static TouchController() {
		Engine.ResetHooks.Add(() => instance = null);
	}

	public static TouchController Instance {
		get {
			if (instance == null) {
				instance = new TouchController();
			}
			return instance;
		}
	}

	public event Action OnNormalModeEntered;

	private ITapHandler tapHandler;

	/// <summary>
	/// The mode's handler, or null in normal mode. Setting it exits the old handler and enters the
	/// new one.
	/// </summary>
	public ITapHandler TapHandler {
		get { return tapHandler; }
		set {
			if (tapHandler == value) {
				return;
			}
			if (tapHandler != null) {
				tapHandler.OnExit();
			}
			tapHandler = value;
			if (tapHandler != null) {
				tapHandler.OnEnter();
			}
		}
	}

	/// <summary>
	/// Drops the current mode's handler and announces normal mode.
	/// </summary>
	public void EnterNormalMode() {
		TapHandler = null;
		if (OnNormalModeEntered != null) {
			OnNormalModeEntered();
		}
	}

	public void Tap(MapObjectController mapObject, PointerEventData data) {
		if (tapHandler != null) {
			tapHandler.OnTap(data, mapObject.gameObject);
		}
		else {
			mapObject.OnTap(data, mapObject.gameObject);
		}
	}

	public void LongTap(MapObjectController mapObject, PointerEventData data) {
		if (tapHandler != null) {
			tapHandler.OnLongTap(data);
		}
		else {
			mapObject.OnLongTap(data);
		}
	}
}
