/// <summary>
/// Log levels for BFLogger.
/// </summary>
public enum BFLogType
{
	/// <summary>
	/// Implicit numbering gives 0, 1 and 2, so Log is the default.
	/// </summary>
	Log,
	Warning,
	Error
}
