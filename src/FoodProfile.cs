using System;

/// <summary>
/// A meal cooked at an appliance and served to customers; kept in the food stash.
/// </summary>
[Serializable]
public class FoodProfile : ProductProfile
{
}
