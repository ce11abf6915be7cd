/// <summary>
/// How an appliance works through its queue: all slots at once, or one after the other.
/// </summary>
public enum ProductionType
{
	Sequential,
	Parallel
}
