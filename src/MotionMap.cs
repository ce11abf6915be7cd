using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps a motion key ("Working", "Idle", ...) to the name of the animation that plays it on this
/// object's skeleton.
/// </summary>
public class MotionMap : MonoBehaviour {

	[Serializable]
	public class MotionEntry {
		public string key;
		public string name;

		MotionEntry() {
		}

		public MotionEntry(string key, string name) {
			this.key = key;
			this.name = name;
		}
	}

	public List<MotionEntry> Motions = new List<MotionEntry>();

	/// <summary>
	/// A key without an entry maps to the animation of the same name.
	/// </summary>
	public MotionEntry Get(string key) {
		foreach (MotionEntry entry in Motions) {
			if (entry.key == key) {
				return entry;
			}
		}
		return new MotionEntry(key, key);
	}
}
