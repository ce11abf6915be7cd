/// <summary>
/// One entry of a generic tooltip: the ObjectMap key of the tooltip part and the text it shows.
/// </summary>
public class TooltipItem
{
    public string Key { get; private set; }
    public string Text { get; private set; }

    public TooltipItem(string key, string text)
    {
        Key = key;
        Text = text;
    }

    /// <summary>
    /// A text entry: the part under key shows the localized text.
    /// </summary>
    public static TooltipItem String(string key, string text)
    {
        return new TooltipItem(key, text);
    }
}
