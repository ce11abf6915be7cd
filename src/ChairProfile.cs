using System;

/// <summary>
/// A chair that joins the table it faces.
/// </summary>
[Serializable]
public class ChairProfile : MapObjectProfile
{
}
