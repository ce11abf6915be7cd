/*
 * Shows a divider, a map object that draws only its main texture; the ground and shadow planes are
 * made fully transparent.
 */
using UnityEngine;

public class DividerController : MapObjectController {

	#region States and references

	public DividerState State {
		get {
			return (DividerState) state;
		}
		set {
			base.State = value;
		}
	}

	public DividerProfile Profile {
		get { return (DividerProfile) state.Profile; }
	}

	#endregion

	public override void RefreshState() {
		base.RefreshState();
	}

	protected override void SetShaderProperties(string planeName, Texture texture) {
		// Only the texture is set on the main plane. Scale, offset and cutoff keep their material
		// values.
		if (planeName.Contains("main")) {
			materialTexture.SetTexture("_MainTex", texture);
		}
		else if (planeName.Contains("ground")) {
			materialTile.color = Color.clear;
		}
		else {
			materialShadow.color = Color.clear;
		}
	}
}
