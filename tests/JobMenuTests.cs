/*
 * Exercises the language popups, the mute toggle, mode selection and key handling through a Host.
 * Each test checks PlayerPrefs, ResourcesManager and AudioManager state and the texts and sprites
 * found by path. Timing matters: popups close after Run calls, and several checks hold only while
 * a popup is open or only once it is gone.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 2 to 5 and 16: the languages, mute, the mode choice and the keys.
/// </summary>
public class JobMenuTests
{
    [Fact]
    public void LearningLanguageIsStoredShownAndClosesThePopup()
    {
        Host host = Host.Start();
        host.Run(1);
        // On a first start the language popup is open after one second, as the only popup.
        LanguagePopup popup = (LanguagePopup)ScreenManager.instance.popups[0];
        host.Tap("Es");
        Assert.Equal("es", PlayerPrefs.GetString("learninglanguage"));
        Assert.True(popup.pinEs.activeSelf);
        Assert.False(popup.pinEn.activeSelf);
        host.Run(0.3f);
        // Right after the choice the popup is still at full scale; it is gone one second later.
        Assert.Equal(Vector3.one, popup.rectTransform.localScale);
        host.Run(1);
        Assert.Equal(0, ScreenManager.instance.popupsCount);
        // The Learning line follows the learning language, while the Name line stays in the
        // English interface language.
        Assert.Equal("Tarjetas", JobSteps.Text(host, "Flashcards/Learning"));
        Assert.Equal("Flashcards", JobSteps.Text(host, "Flashcards/Name"));
        // Assert.Same checks that the flag shows the very sprite ResourcesManager loads for "es".
        Assert.Same(ResourcesManager.Load<Sprite>(AssetsPath.LocalizationTextures, "flag", "es"), host.Find("Language/Flag").GetComponent<Image>().sprite);

        host.Tap("Language");
        host.Run(1);
        popup = (LanguagePopup)ScreenManager.instance.popups[0];
        // Reopening the popup shows the stored choice, Es, before Fr replaces it.
        Assert.True(popup.pinEs.activeSelf);
        host.Tap("Fr");
        Assert.True(popup.pinFr.activeSelf);
        host.Run(1);
        Assert.Equal(Vector3.one, popup.rectTransform.localScale);
        host.Run(1);
        Assert.Equal(0, ScreenManager.instance.popupsCount);
        Assert.Equal("Cartes", JobSteps.Text(host, "Flashcards/Learning"));
    }

    [Fact]
    public void InterfaceLanguageChangesTextsAndPackNames()
    {
        Host host = JobSteps.Menu();
        host.Tap("UiDe");
        Assert.Equal("de", ResourcesManager.currentLanguageCode);
        Assert.Equal("de", PlayerPrefs.GetString("language"));
        Assert.Equal("Karten", JobSteps.Text(host, "Flashcards/Name"));
        // The interface language only changes the Name line; the Learning line stays on the
        // English learning language.
        Assert.Equal("Flashcards", JobSteps.Text(host, "Flashcards/Learning"));
        Assert.Same(ResourcesManager.Load<Sprite>(AssetsPath.LocalizationTextures, "logo", "de"), host.Find("Logo").GetComponent<Image>().sprite);
        host.Tap("Flashcards");
        host.Run(1.5f);
        // Pack names on the pack menu follow the interface language as well.
        Assert.Equal("Tiere", JobSteps.Text(host, "ThemePackGridElement/Balloon/Name"));
        Assert.Equal("Mischen", JobSteps.Text(host, "ThemePackMix/Balloon/Name"));
    }

    [Fact]
    public void MuteToggleSilencesSoundsAndMusic()
    {
        Support.WriteClip("Audio/bgm_menu", 1);
        Support.WriteClip("Localization/en/Audio/gamemode1", 0.5f);
        Host host = JobSteps.Menu();
        AudioSource music = SingleTotem.instance.GetComponent<AudioSource>();
        Image muted = host.Find("Mute/Muted").GetComponent<Image>();
        Assert.False(muted.enabled);
        host.Tap("Mute");
        Assert.True(AudioManager.mute);
        Assert.Equal(1, PlayerPrefs.GetInt("mute"));
        Assert.True(muted.enabled);
        // Muting reaches the music that is already playing, and a sound started later also begins
        // muted.
        Assert.True(music.mute);
        host.Tap("Flashcards");
        AudioSource sound = JobSteps.Sound("gamemode1");
        Assert.True(sound.mute);
        host.Tap("Mute");
        Assert.False(AudioManager.mute);
        Assert.False(muted.enabled);
        // Unmuting clears mute on both the sound already playing and the music.
        Assert.False(sound.mute);
        Assert.False(music.mute);
    }

    [Fact]
    public void ModeChoiceThemesSoundsAndSlidesToThePackMenuOnceNoPopupIsOpen()
    {
        Support.WriteClip("Localization/en/Audio/gamemode2", 0.5f);
        Host host = JobSteps.Menu();
        host.Tap("Language");
        host.Tap("Match");
        host.Run(1.5f);
        // While the Language popup is open, tapping a mode changes nothing: the mode stays 0 and
        // the screen stays on the main menu.
        Assert.Equal(0, ScreenManager.instance.selectedGameMode);
        Assert.Equal("MainMenu", ScreenManager.instance.currentScreen.name);
        host.Key(KeyCode.Escape);
        host.Run(1.2f);

        host.Tap("Match");
        // With no popup open, Match selects mode 2, plays its clip and slides to the pack menu
        // within 2.5 seconds.
        Assert.Equal(2, ScreenManager.instance.selectedGameMode);
        Assert.NotNull(JobSteps.Sound("gamemode2"));
        host.Run(2.5f);
        Assert.Equal("PackMenu", ScreenManager.instance.currentScreen.name);
        Assert.False(MenuFloatingObjects.instance.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(MenuStaticObjects.instance.transform.GetChild(0).gameObject.activeSelf);
        host.Run(5);
        Color paper = UIBackground.instance.paperImage.color;
        // After five more seconds the paper has taken the mode 2 tint of about (0.92, 1, 0.9).
        Assert.Equal(0.92f, paper.r, 2);
        Assert.Equal(1f, paper.g, 2);
        Assert.Equal(0.9f, paper.b, 2);
    }

    [Fact]
    public void EscapeClosesTheTopPopupThenGoesBackAndCWipesPrefsInADebugBuild()
    {
        Host host = JobSteps.PackMenu("Flashcards");
        host.Tap("Food");
        host.Run(1);
        host.Tap("Buy");
        host.Run(1);
        host.Key(KeyCode.Escape);
        host.Run(1);
        // Escape closes only the top popup, the one opened by Buy, and leaves BuyPackPopup open.
        Assert.Equal("BuyPackPopup", JobSteps.Popup());
        Assert.Equal(1, ScreenManager.instance.popupsCount);
        host.Key(KeyCode.Escape);
        host.Run(1);
        Assert.Equal(0, ScreenManager.instance.popupsCount);
        host.Key(KeyCode.Escape);
        // With no popup left, Escape goes back to the main menu and resets the mode to 0; at the
        // main menu it requests quit.
        host.Run(1.5f);
        Assert.Equal("MainMenu", ScreenManager.instance.currentScreen.name);
        Assert.Equal(0, ScreenManager.instance.selectedGameMode);
        host.Key(KeyCode.Escape);
        Assert.True(Application.quitRequested);
        host.Key(KeyCode.C);
        // C leaves the prefs alone in a normal build. In a debug build the learninglanguage key is
        // wiped, so the default "none" comes back.
        Assert.Equal("en", PlayerPrefs.GetString("learninglanguage", "none"));
        Debug.isDebugBuild = true;
        host.Key(KeyCode.C);
        Assert.Equal("none", PlayerPrefs.GetString("learninglanguage", "none"));
    }
}
