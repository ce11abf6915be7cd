/// <summary>
/// Interface for boards that display a text.
/// </summary>
internal interface IBoard
{
	/// <summary>
	/// Sets the text of the board.
	/// </summary>
	/// <param name="str">The text.</param>
	void SetText(string str);

	/// <summary>
	/// Gets the text of the board.
	/// </summary>
	/// <returns>The text.</returns>
	string GetText();
}
