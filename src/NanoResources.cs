using UnityEngine;

/// <summary>
/// Loads views and data by path. Everything ships in Resources here, so each load goes straight to
/// Resources.Load.
/// </summary>
public static class NanoResources {

	public static T Load<T>(string path) where T : Object {
		return Resources.Load<T>(path);
	}
}
