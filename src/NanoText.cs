using UnityEngine.UI;

/// <summary>
/// A label that is given text already localized. localizedText keeps that string and shows it.
/// </summary>
public class NanoText : Text
{
    public string localizedText
    {
        get { return text; }
        set { text = value; }
    }
}
