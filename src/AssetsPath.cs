/// <summary>
/// Identifies asset locations; the UI passes Audio, LocalizationAudio, ThemePacksAudio or
/// ThemePacksAudioLoc when it asks for a sound.
/// </summary>
public enum AssetsPath
{
    Root,
    Localization, LocalizationRoot, LocalizationAudio, LocalizationTextures,
    Audio,
    Textures,
    Screens,
    Popups,
    ThemePacks, ThemePacksAssets, ThemePacksAudio, ThemePacksAudioLoc,
    Objects,
    Utils
}
