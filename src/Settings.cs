using UnityEngine;

/// <summary>
/// Player settings kept in PlayerPrefs. The learning language is the string "null" until one is
/// chosen.
/// </summary>
public static class Settings
{
    public delegate void LearningLanguageUpdateHandler();
    public static event LearningLanguageUpdateHandler onLearningLanguageUpdate;

    public static string learningLanguage = "null";

    /// <summary>
    /// Reads the stored settings.
    /// </summary>
    public static void Load()
    {
        learningLanguage = PlayerPrefs.GetString("learninglanguage", "null");
    }

    public static void SetLearningLanguage(string code)
    {
        learningLanguage = code;
        PlayerPrefs.SetString("learninglanguage", code);
        if (onLearningLanguageUpdate != null)
            onLearningLanguageUpdate();
    }
}
