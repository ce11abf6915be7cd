/*
 * A MonoBehaviour that maps string keys to GameObjects so other scripts can find their parts by
 * name. Before Unity serializes it, the dictionary is copied into a list of Part pairs. After
 * deserialization the dictionary is rebuilt from that list, and colliding keys are renamed with a
 * "-n" suffix. Lookups return null or default for a missing key. Start gathers the Buttons among
 * the parts so that RemoveButtonListeners can clear them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

[Serializable]
public class ObjectMapDictionary : SerializableDictionary<string, GameObject>
{
    
}

public class ObjectMap : MonoBehaviour, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<Part> Parts = new List<Part>();
    [SerializeField]
    private ObjectMapDictionary partsDictionary = new ObjectMapDictionary();
    private List<Button> allButtons = new List<Button>();

    // The usage of the RegEx is to identify duplicate keys in the editor. It removes the trailing "-number" added to a
    // key and adds a new number to the key instead.
    private static readonly Regex regex = new Regex(@"-\d+$");

    public GameObject Parent { get; protected set; }

	// ---------------------------------------
	// Unity Overrides
	// ---------------------------------------

    private void Awake()
    {
        Parent = transform.parent != null ? transform.parent.gameObject : null;
    }

    void Start()
    {
        // This runs once, so parts added later with SetObject are not in allButtons.
        RegisterAllButtons();
    }

    // ---------------------------------------
    // Serialize Methods
    // ---------------------------------------

    public void OnBeforeSerialize()
    {
        // The list is rebuilt from the dictionary each time, so the dictionary is the working copy
        // at runtime and Parts is only its serialized form.
        Parts.Clear();
        foreach(var pair in partsDictionary) {
            Parts.Add(new Part(pair.Key, pair.Value));
        }   
    }

    public void OnAfterDeserialize()
    {
        // Removes keys added to identify duplicates
        partsDictionary.Clear();
        foreach(var part in Parts) {
            int i = 0;
            // Two parts keyed "Icon" become "Icon" and "Icon-1". A third becomes "Icon-2", because
            // the old "-1" is stripped before the new number is added. A colliding "Btn-3" becomes
            // "Btn-1".
            while (partsDictionary.ContainsKey(part.Key))
            {
                i++;
                // The new key is written back into the Part, so the next serialization keeps the
                // renamed key.
                part.Key = regex.Replace(part.Key, string.Empty) + "-" + i;
            }
            partsDictionary.Add(part.Key, part.Value);
        }
    }

    // ---------------------------------------
    // Public Methods
    // ---------------------------------------

    public GameObject Get(string key)
    {
        GameObject result = null;
        partsDictionary.TryGetValue(key, out result);
        return result;

    }

    public T Get<T>(string key)
    {
	    GameObject result = null;
	    partsDictionary.TryGetValue(key, out result);
		
		// Any Shadow request throws, even for a missing key. GetShadow is the separate path for
		// that type.
		if(typeof(T) == typeof(Shadow))
		{
			string e = "Trying to retreive Shadow component. If you have both Outline and Shadow on the same gameobject this method will only return the first one. Use GetShadow() to retreive the Shadow component properly";
			throw new Exception(e);
		}
		
		// A missing key, or a key mapped to null, gives default(T): null for component types.
		return result != null ? partsDictionary[key].GetComponent<T>() : default(T);

    }
	
	public Shadow GetShadow(string key)
	{
		GameObject result = null;
	    partsDictionary.TryGetValue(key, out result);
        return result != null ? partsDictionary[key].ReturnTrueShadow() : null;
	}

    public void SetObject(string key, GameObject value)
    {
	    // The indexer adds a new key or replaces the object under an existing one.
	    partsDictionary[key] = value;
    }

    public bool HasObject(string key)
    {
        return partsDictionary.ContainsKey(key);
    }

    public void RemoveObjectEntry(string key)
    {
        if (partsDictionary.ContainsKey(key))
        {
            partsDictionary.Remove(key);
        }
    }
    
    private void RegisterAllButtons()
    {
        allButtons.Clear();
        foreach (var go in partsDictionary.Values)
        {
            // Null entries are skipped, so empty slots in the map don't stop the scan.
            if (go == null) continue;
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                allButtons.Add(button);
            }
        }
    }

    public void RemoveButtonListeners()
    {
        allButtons.ForEach(button =>
        {
            button.onClick.RemoveAllListeners();
        });
    }

    public Dictionary<string, GameObject> AllParts()
    {
        return partsDictionary.AsDictionary;
    }

	[Serializable]
	public class Part
	{
        public string Key = string.Empty;
        public GameObject Value;

        public Part(string key, GameObject value)
        {
            Key = key;
            Value = value;
        }
	}
}
