/*
 * Named sprites set on a UI object, so code can swap an image by key (for example "Locked" and
 * "Quest" on a lock icon).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteMap : MonoBehaviour
{
    [Serializable]
    public class Entry
    {
        public string Key;
        public Sprite Sprite;
    }

    [SerializeField]
    private List<Entry> Sprites = new List<Entry>();

    /// <summary>
    /// The sprite under key, or null when there is none.
    /// </summary>
    public Sprite Get(string key)
    {
        Entry entry = Sprites.Find(e => e.Key == key);
        return entry != null ? entry.Sprite : null;
    }

    public bool Has(string key)
    {
        return Sprites.Exists(e => e.Key == key);
    }

    /// <summary>
    /// Sets the sprite under key, replacing an existing one.
    /// </summary>
    public void Set(string key, Sprite sprite)
    {
        Entry entry = Sprites.Find(e => e.Key == key);
        if (entry == null)
        {
            entry = new Entry { Key = key };
            Sprites.Add(entry);
        }
        entry.Sprite = sprite;
    }
}
