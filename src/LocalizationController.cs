/*
 * Translates the game's English texts. Each language's table is a JSON object from English text
 * (or key) to translation, in Resources/Localization/<code>, e.g. Localization/de. A text with no
 * entry is shown as given, so English needs no table.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LocalizationController
{
    private const string TABLE_FOLDER = "Localization/";

    public enum LanguageType
    {
        English,
        German,
        French,
        Spanish,
        Italian,
        Portuguese,
        Russian,
        Japanese,
        Korean,
        Chinese
    }

    /// <summary>
    /// Code of the language in use, e.g. "EN"; empty until SetLanguage is called, which callers
    /// read as English.
    /// </summary>
    public static string currentLanguage = string.Empty;

    private static Dictionary<string, string> _table;

    static LocalizationController()
    {
        Engine.ResetHooks.Add(() =>
        {
            currentLanguage = string.Empty;
            _table = null;
        });
    }

    public static string GetLanguageCode(LanguageType language)
    {
        switch (language)
        {
            case LanguageType.German: return "DE";
            case LanguageType.French: return "FR";
            case LanguageType.Spanish: return "ES";
            case LanguageType.Italian: return "IT";
            case LanguageType.Portuguese: return "PT";
            case LanguageType.Russian: return "RU";
            case LanguageType.Japanese: return "JA";
            case LanguageType.Korean: return "KO";
            case LanguageType.Chinese: return "ZH";
            default: return "EN";
        }
    }

    /// <summary>
    /// Switches to a language and loads its table.
    /// </summary>
    public static void SetLanguage(LanguageType language)
    {
        currentLanguage = GetLanguageCode(language);
        _table = null;
    }

    /// <summary>
    /// The translation of text in the current language, or text itself when there is none.
    /// </summary>
    public static string GetText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        string translation;
        return Table.TryGetValue(text, out translation) ? translation : text;
    }

    private static Dictionary<string, string> Table
    {
        get
        {
            if (_table == null)
            {
                _table = new Dictionary<string, string>();
                string code = string.IsNullOrEmpty(currentLanguage) ? GetLanguageCode(LanguageType.English) : currentLanguage;
                TextAsset asset = Resources.Load<TextAsset>(TABLE_FOLDER + code.ToLower());
                if (asset != null)
                {
                    _table = new JSONObject(asset.text).ToDictionary();
                }
            }
            return _table;
        }
    }
}
