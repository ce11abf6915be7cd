using System;

/// <summary>
/// An object that shows a stash's fill level: buffet table, stash shelves, storage building, order item.
/// </summary>
[Serializable]
public class StorageElementProfile : MapObjectProfile
{
}
