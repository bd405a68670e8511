using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The texts of the current locale (StaticRepository.LocaleCode). They ship beside the code as
/// Localisation/&lt;code&gt;.txt, one "key=value" a line, where "\n" in a value stands for a line
/// break; blank lines and lines that start with '#' are skipped.
/// </summary>
public static class LocalisationService
{
    private const string folderName = "Localisation";

    private static Dictionary<string, string> texts;
    private static string loadedLocale;

    /// <summary>
    /// Loads the texts of the current locale again, as after a language change.
    /// </summary>
    public static void Init()
    {
        loadedLocale = StaticRepository.LocaleCode;
        texts = LoadTexts(loadedLocale);
    }

    /// <summary>
    /// The key's text in the current locale, or the key itself when it has no text (prank names are
    /// shown that way). The texts load on first use, and again once the locale has changed.
    /// </summary>
    public static string GetText(string key)
    {
        if (texts == null || loadedLocale != StaticRepository.LocaleCode)
        {
            Init();
        }

        string text;
        if (key != null && texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    private static Dictionary<string, string> LoadTexts(string localeCode)
    {
        string path = TextsPath(localeCode);
        if (!File.Exists(path) && localeCode != StaticRepository.defaultLocaleCode)
        {
            Debug.Log("No texts for locale " + localeCode + "; using " + StaticRepository.defaultLocaleCode + ".");
            path = TextsPath(StaticRepository.defaultLocaleCode);
        }

        var result = new Dictionary<string, string>();
        if (!File.Exists(path))
        {
            Debug.Log("No texts found at " + path + "; keys are shown as they are.");
            return result;
        }

        foreach (string rawLine in File.ReadAllLines(path, Encoding.UTF8))
        {
            string line = rawLine.TrimStart();
            if (line.Length == 0 || line.StartsWith("#")) continue;

            int separator = line.IndexOf('=');
            if (separator <= 0) continue;

            string key = line.Substring(0, separator).Trim();
            // The value is kept as written, trailing spaces too: some texts lead into a value.
            string value = Unescape(line.Substring(separator + 1));
            result[key] = value;
        }
        return result;
    }

    private static string TextsPath(string localeCode)
    {
        return Path.Combine(AppContext.BaseDirectory, folderName, localeCode + ".txt");
    }

    private static string Unescape(string value)
    {
        if (value.IndexOf('\\') < 0) return value;

        var sb = new StringBuilder(value.Length);
        for (int i = 0; i < value.Length; i++)
        {
            char c = value[i];
            if (c == '\\' && i + 1 < value.Length)
            {
                char next = value[i + 1];
                if (next == 'n')
                {
                    sb.Append('\n');
                    i++;
                    continue;
                }
                if (next == '\\')
                {
                    sb.Append('\\');
                    i++;
                    continue;
                }
            }
            sb.Append(c);
        }
        return sb.ToString();
    }
}
