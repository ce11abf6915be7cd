using System;
using System.Reflection;

/// <summary>
/// Names the view (prefab) a menu class is made from, e.g.
/// [PrefabLocation("OrderMenu")]. A subclass without its own attribute uses its base class's.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
public class PrefabLocationAttribute : Attribute
{
    public string Location { get; private set; }

    public PrefabLocationAttribute(string location)
    {
        Location = location;
    }

    /// <summary>
    /// The location given on type (or its nearest base class), or null when there is none.
    /// </summary>
    public static string GetLocation(Type type)
    {
        var attribute = type.GetCustomAttribute<PrefabLocationAttribute>(true);
        return attribute != null ? attribute.Location : null;
    }
}
