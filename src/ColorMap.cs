/*
 * Named colours set on a UI object, so code can recolour its parts by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColorMap : MonoBehaviour
{
    [Serializable]
    public class Entry
    {
        public string Key;
        public Color Color = Color.white;
    }

    [SerializeField]
    private List<Entry> Colors = new List<Entry>();

    /// <summary>
    /// The colour under key, or white when there is none.
    /// </summary>
    public Color Get(string key)
    {
        Entry entry = Colors.Find(e => e.Key == key);
        return entry != null ? entry.Color : Color.white;
    }

    public bool Has(string key)
    {
        return Colors.Exists(e => e.Key == key);
    }

    public void Set(string key, Color color)
    {
        Entry entry = Colors.Find(e => e.Key == key);
        if (entry == null)
        {
            entry = new Entry { Key = key };
            Colors.Add(entry);
        }
        entry.Color = color;
    }
}
