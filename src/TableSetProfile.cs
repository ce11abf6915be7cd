using System;

/// <summary>
/// A table with its chairs, where customers sit and order.
/// </summary>
[Serializable]
public class TableSetProfile : MapObjectProfile
{
}
