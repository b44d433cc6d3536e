using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// Words of the interface per language, read from Localization/{lang}/dictionary, one
/// "key=value" per line; "\n" in a value stands for a line break.
/// </summary>
public static class LanguageManager
{
    /// <summary>
    /// One word of a theme pack in every language; read from the pack XML as a Word element
    /// with one attribute each.
    /// </summary>
    public class Word
    {
        [XmlAttribute]
        public string id, pt, en, es, de, fr, it;
    }

    /// <summary>
    /// True once a language's words are loaded.
    /// </summary>
    public static bool ready;

    static Dictionary<string, Dictionary<string, string>> dictionaries = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// Reads the language's dictionary again; a missing file gives an empty one.
    /// </summary>
    public static void Load(string language)
    {
        Dictionary<string, string> words = new Dictionary<string, string>();
        TextAsset asset = ResourcesManager.Load<TextAsset>(AssetsPath.Localization, "dictionary", language);
        if (asset != null)
        {
            foreach (string line in asset.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    words[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
        dictionaries[language] = words;
        ready = true;
    }

    /// <summary>
    /// The word in the interface language.
    /// </summary>
    public static string GetWord(string key)
    {
        return GetWord(ResourcesManager.currentLanguageCode, key);
    }

    /// <summary>
    /// The word in the given language, loading its dictionary when needed; a missing key gives
    /// the key itself.
    /// </summary>
    public static string GetWord(string language, string key)
    {
        if (!dictionaries.ContainsKey(language))
            Load(language);

        string word;
        if (dictionaries[language].TryGetValue(key, out word))
            return word;
        return key;
    }

    /// <summary>
    /// Strips accents and other combining marks, e.g. "ç" to "c" and "ü" to "u".
    /// </summary>
    public static string RemoveDiacritics(string text)
    {
        StringBuilder plain = new StringBuilder();
        foreach (char c in text.Normalize(NormalizationForm.FormD))
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                plain.Append(c);
        return plain.ToString().Normalize(NormalizationForm.FormC);
    }
}
