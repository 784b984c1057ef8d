// Stand-in for the localization package's Language class: string tables read from the data file shipped with
// the game, "<AppContext.BaseDirectory>/Data/Strings.json" ({"en": {"KEY": "text", ...}, "fr": {...}}; the
// languages in file order). A missing key gives the key itself. The chosen language is kept in PlayerPrefs
// under "Localization.Language"; with none chosen, "en" (or the first language) is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Language
{
    private const string PrefKey = "Localization.Language";

    private static List<string> languages;
    private static Dictionary<string, Dictionary<string, string>> tables;

    /// <summary>Raised after SwitchLanguage changed the language.</summary>
    public static event Action LanguageChangeEvent;

    private static void EnsureLoaded()
    {
        if (tables != null)
        {
            return;
        }
        var loadedLanguages = new List<string>();
        var loadedTables = new Dictionary<string, Dictionary<string, string>>();
        string path = Path.Combine(AppContext.BaseDirectory, "Data", "Strings.json");
        if (File.Exists(path))
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (var language in doc.RootElement.EnumerateObject())
                {
                    var table = new Dictionary<string, string>();
                    foreach (var entry in language.Value.EnumerateObject())
                    {
                        table[entry.Name] = entry.Value.GetString();
                    }
                    loadedLanguages.Add(language.Name);
                    loadedTables[language.Name] = table;
                }
            }
        }
        languages = loadedLanguages;
        tables = loadedTables;
    }

    /// <summary>The codes of the available languages, e.g. {"en", "fr"}.</summary>
    public static string[] GetLanguages()
    {
        EnsureLoaded();
        return languages.ToArray();
    }

    /// <summary>The code of the current language.</summary>
    public static string CurrentLanguage()
    {
        EnsureLoaded();
        string chosen = PlayerPrefs.GetString(PrefKey, string.Empty);
        if (tables.ContainsKey(chosen))
        {
            return chosen;
        }
        if (tables.ContainsKey("en") || languages.Count == 0)
        {
            return "en";
        }
        return languages[0];
    }

    /// <summary>The text of the key in the current language; the key itself if the table lacks it.</summary>
    public static string Get(string key)
    {
        if (key == null)
        {
            return null;
        }
        EnsureLoaded();
        Dictionary<string, string> table;
        string text;
        if (tables.TryGetValue(CurrentLanguage(), out table) && table.TryGetValue(key, out text) && text != null)
        {
            return text;
        }
        return key;
    }

    /// <summary>Switches to an available language, keeps the choice and raises LanguageChangeEvent.</summary>
    public static void SwitchLanguage(string languageCode)
    {
        EnsureLoaded();
        if (languageCode == null || !tables.ContainsKey(languageCode))
        {
            Debug.LogWarning("Language not available: " + languageCode);
            return;
        }
        PlayerPrefs.SetString(PrefKey, languageCode);
        PlayerPrefs.Save();
        if (LanguageChangeEvent != null)
        {
            LanguageChangeEvent();
        }
    }
}
