using UnityEngine;

/// <summary>
/// The persistent start object, carrying the AudioManager and the ThemePackController. It readies
/// settings, the interface language and its words, then the theme packs; a later copy destroys
/// itself.
/// </summary>
public class SingleTotem : MonoBehaviour
{
    public static SingleTotem instance;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        Settings.Load();
        ResourcesManager.SetLanguage(ResourcesManager.GetStoredSystemLanguage());
        ThemePackController.Init();
    }
}
