/// <summary>
/// Why hard currency was converted into soft currency or resources; reported to the server with
/// the converted resources as the string form of Value. A class with fixed instances rather than
/// an enum, so a missing reason can be null.
/// </summary>
public class ConversionReason
{
	/// <summary>
	/// Sent in place of a missing (null) reason.
	/// </summary>
	public static readonly ConversionReason Error = new ConversionReason(0, "Error");
	public static readonly ConversionReason AvatarAppearanceChange = new ConversionReason(1, "AvatarAppearanceChange");

	private ConversionReason(int value, string name)
	{
		Value = value;
		Name = name;
	}

	public int Value { get; private set; }
	public string Name { get; private set; }

	public override string ToString()
	{
		return Name;
	}
}
