using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// The texts of the current locale (StaticRepository.LocaleCode). They ship beside the code as
/// Localisation/&lt;code&gt;.txt, one "key=value" a line, where "\n" in a value stands for a line
/// break; blank lines and lines that start with '#' are skipped.
/// </summary>
public static class LocalisationService
{
    private static Dictionary<string, string> texts;
    private static string loadedLocale;

    /// <summary>
    /// Loads the texts of the current locale again, as after a language change.
    /// </summary>
    public static void Init()
    {
        texts = new Dictionary<string, string>();
        loadedLocale = StaticRepository.LocaleCode;
        string path = Path.Combine(AppContext.BaseDirectory, "Localisation", loadedLocale + ".txt");
        if (!File.Exists(path)) return;

        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
        {
            int separator = line.IndexOf('=');
            if (line.StartsWith("#") || separator <= 0) continue;
            // The value is kept as written, trailing spaces too: some texts lead into a value.
            texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
        }
    }

    /// <summary>
    /// The key's text in the current locale, or the key itself when it has no text (prank names are
    /// shown that way). The texts load on first use and again when the locale has changed.
    /// </summary>
    public static string GetText(string key)
    {
        if (texts == null || loadedLocale != StaticRepository.LocaleCode)
        {
            Init();
        }

        string text;
        return key != null && texts.TryGetValue(key, out text) ? text : key;
    }
}
