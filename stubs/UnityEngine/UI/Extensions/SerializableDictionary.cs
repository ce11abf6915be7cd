// Stand-in for the Unity UI Extensions library's UnityEngine.UI.Extensions.SerializableDictionary:
// a Dictionary that can be a serialized field.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>This dictionary, as a plain Dictionary.</summary>
        public Dictionary<TKey, TValue> AsDictionary => this;
    }
}
