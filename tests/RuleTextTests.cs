/*
 * Checks LanguageManager.RemoveDiacritics and ResourcesManager.Load's per-language lookup against
 * the files under Resources.folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules words and files rest on: letters without their accents, and assets looked up per
/// language.
/// </summary>
public class RuleTextTests
{
    /// <summary>
    /// Accented letters lose their marks, but ß has no combining mark and stays as it is.
    /// </summary>
    [Theory]
    [InlineData("pássaro maçã Löwe", "passaro maca Lowe")]
    [InlineData("Straße", "Straße")]
    public void RemoveDiacriticsStripsOnlyCombiningMarks(string text, string plain)
    {
        Assert.Equal(plain, LanguageManager.RemoveDiacritics(text));
    }

    [Fact]
    public void ResourcesAreLookedUpInTheGivenOrCurrentLanguage()
    {
        Host.Start(() => PlayerPrefs.SetString("language", "fr"));

        // Without a language argument, the interface language set before start, fr, is used; an
        // unknown code gives null.
        Assert.Equal(File.ReadAllText(Path.Combine(Resources.folder, "Localization/de/dictionary.txt")), ResourcesManager.Load<TextAsset>(AssetsPath.Localization, "dictionary", "de").text);
        Assert.Equal(File.ReadAllText(Path.Combine(Resources.folder, "Localization/fr/dictionary.txt")), ResourcesManager.Load<TextAsset>(AssetsPath.Localization, "dictionary").text);
        Assert.Null(ResourcesManager.Load<TextAsset>(AssetsPath.Localization, "dictionary", "xx"));
    }
}
