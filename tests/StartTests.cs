using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 1: the start readies the settings, words, music, packs and store, opens the main menu and,
/// with no learning language chosen, a language popup that cannot be closed.
/// </summary>
public class StartTests
{
    [Fact]
    public void StartOpensMainMenuWithTheLanguagePopup()
    {
        Support.WriteClip("Audio/bgm_menu", 1);
        Host host = Host.Start();
        host.Run(1);
        Assert.Equal("MainMenu", ScreenManager.instance.currentScreen.name);
        Assert.NotNull(ScreenManager.instance.dimmer);
        Assert.Equal("null", Settings.learningLanguage);
        Assert.Equal(new[] { "animals", "colors", "food", "all" }, ThemePackController.instance.packList.Select(p => p.id));
        Assert.All(ThemePackController.instance.packList, p => Assert.NotNull(p.product));
        AudioSource music = SingleTotem.instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("bgm_menu", music.clip.name);

        Assert.Equal("LanguagePopup", JobSteps.Popup());
        Assert.Equal("Which language will you learn?", JobSteps.Text(host, "LanguagePopup/Header"));
        Assert.False(((LanguagePopup)ScreenManager.instance.popups[0]).exitBtn.activeSelf);
        host.Key(KeyCode.Escape);
        host.Run(1);
        Assert.Equal(1, ScreenManager.instance.popupsCount);
        Assert.Equal(Vector3.one, ScreenManager.instance.popups[0].rectTransform.localScale);
    }
}
