using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tables are Resources/Localization/&lt;language&gt;.txt (see English.txt for the format); a language
/// without a table falls back to English.
/// </summary>
public static class TextLocalization
{
    const string Folder = "Localization/";
    const string Fallback = "English";

    static Dictionary<string, string> texts;
    static string loadedLanguage;

    public static void LoadLanguage(SystemLanguage language)
    {
        string name = language.ToString();
        if (texts != null && name == loadedLanguage)
        {
            return;
        }
        TextAsset table = Resources.Load<TextAsset>(Folder + name);
        if (table == null)
        {
            table = Resources.Load<TextAsset>(Folder + Fallback);
        }
        texts = new Dictionary<string, string>();
        loadedLanguage = name;
        if (table == null)
        {
            Debug.LogError("No localization table for " + name);
            return;
        }
        foreach (string line in table.text.Split('\n'))
        {
            int split = line.IndexOf('=');
            if (line.StartsWith("#") || split < 0)
            {
                continue;
            }
            texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
        }
    }

    /// <summary>
    /// The text for key in the loaded language, or the key itself when there is none.
    /// </summary>
    public static string GetText(string key)
    {
        if (texts == null)
        {
            LoadLanguage(Ralrenix.CommonUtils.getLanguage());
        }
        string text;
        return key != null && texts.TryGetValue(key, out text) ? text : key;
    }
}
