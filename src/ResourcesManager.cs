using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads assets from Resources by category and name, keeps the interface language and caches
/// loaded assets by their full path, so repeated loads give the same object.
/// </summary>
public static class ResourcesManager
{
    #region Languages

    public delegate void LanguageUpdateHandler();
    /// <summary>
    /// Raised after SetLanguage has loaded the new interface language's words.
    /// </summary>
    public static event LanguageUpdateHandler onLanguageUpdate;

    public static string currentLanguageCode = "en";
    public static List<string> availableLanguages = new List<string> { "pt", "en", "es", "de", "fr", "it" };
    /// <summary>
    /// Sort keys matching availableLanguages; after the learning and the native language, the
    /// games list the others in this order.
    /// </summary>
    public static List<int> availableLanguagesOrder = new List<int> { 0, 1, 2, 3, 4, 5 };

    /// <summary>
    /// Stores the interface language in PlayerPrefs, loads its words and notifies listeners.
    /// </summary>
    public static void SetLanguage(string code)
    {
        currentLanguageCode = code;
        PlayerPrefs.SetString("language", code);
        LanguageManager.Load(code);
        if (onLanguageUpdate != null)
            onLanguageUpdate();
    }

    /// <summary>
    /// The stored interface language; without one, the system language if it is available, else
    /// English.
    /// </summary>
    public static string GetStoredSystemLanguage()
    {
        string system = "en";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Portuguese: system = "pt"; break;
            case SystemLanguage.Spanish: system = "es"; break;
            case SystemLanguage.German: system = "de"; break;
            case SystemLanguage.French: system = "fr"; break;
            case SystemLanguage.Italian: system = "it"; break;
        }
        return PlayerPrefs.GetString("language", system);
    }

    #endregion

    #region Loading

    /// <summary>
    /// Folder of each AssetsPath, in the enum's order; {lang} stands for the language code.
    /// </summary>
    static string[] folders = {
        "", "Localization/{lang}/", "Localization/", "Localization/{lang}/Audio/", "Localization/{lang}/Textures/",
        "Audio/", "Textures/", "Screens/", "Popups/",
        "ThemePacks/", "ThemePacks/Assets/", "ThemePacks/Audio/", "ThemePacks/Audio/{lang}/",
        "Objects/", "Utils/"
    };

    static Dictionary<string, Object> cache = new Dictionary<string, Object>();

    static string GetPath(AssetsPath path, string name, string language)
    {
        return folders[(int)path].Replace("{lang}", language) + name;
    }

    /// <summary>
    /// Loads in the current language; the asset is cached.
    /// </summary>
    public static T Load<T>(AssetsPath path, string name) where T : Object
    {
        return Load<T>(path, name, currentLanguageCode);
    }

    /// <summary>
    /// Loads in the given language; the asset is cached. Missing assets give null.
    /// </summary>
    public static T Load<T>(AssetsPath path, string name, string language) where T : Object
    {
        string fullPath = GetPath(path, name, language);
        Object asset;
        if (!cache.TryGetValue(fullPath, out asset))
        {
            asset = Resources.Load<T>(fullPath);
            cache[fullPath] = asset;
        }
        return asset as T;
    }

    /// <summary>
    /// A cacheId of -1 keeps the asset out of the cache, so its users unload it themselves;
    /// any other id loads it like the cached overloads.
    /// </summary>
    public static T Load<T>(AssetsPath path, string name, int cacheId) where T : Object
    {
        if (cacheId != -1)
            return Load<T>(path, name);
        return Resources.Load<T>(GetPath(path, name, currentLanguageCode));
    }

    #endregion

    #region Unloading

    /// <summary>
    /// Forgets every cached asset; later loads read them again.
    /// </summary>
    public static void Clear()
    {
        cache.Clear();
    }

    /// <summary>
    /// Drops the sprite from the cache and unloads it.
    /// </summary>
    public static void Unload(Sprite sprite)
    {
        foreach (string key in new List<string>(cache.Keys))
            if (cache[key] == sprite)
                cache.Remove(key);
        Resources.UnloadAsset(sprite);
    }

    public static void UnloadUnusedAssets()
    {
        Resources.UnloadUnusedAssets();
    }

    #endregion
}
