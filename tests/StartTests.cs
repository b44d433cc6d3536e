using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartOpensMainMenuWithTheLanguagePopup()
    {
        Host host = Host.Start();
        host.Run(1);
        Assert.Equal("MainMenu", ScreenManager.instance.currentScreen.name);
        Assert.NotNull(ScreenManager.instance.dimmer);
        Assert.Equal(4, ThemePackController.instance.packList.Count);
        Assert.Equal("LanguagePopup", ScreenManager.instance.popups[0].name);
    }
}
