/// <summary>
/// The developer console the cheat menu toggles: it keeps whether the console is shown.
/// </summary>
public class DevConsoleController
{
	private static readonly Log log = Log.GetLogger("DEV");

	public bool IsVisible { get; private set; }

	public void Toggle()
	{
		IsVisible = !IsVisible;
		log.D("Console {0}", IsVisible ? "shown" : "hidden");
	}
}
