/// <summary>
/// Currency an in-app pack gives.
/// </summary>
public enum InAppType
{
	Hard,
	Soft
}
