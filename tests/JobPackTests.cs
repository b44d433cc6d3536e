/*
 * Drives the game through Host taps, key presses and timed Run calls to check the pack menu, the
 * buy and restore popups, the parent gate, the mix and the pack update callbacks. Every test
 * starts a fresh game through JobSteps.Menu or JobSteps.PackMenu. It then reads ScreenManager's
 * current screen and popup stack, the ThemePackGridElement fields and PlayerPrefs. Store prices go
 * into StoreStandIn in the setup callback before the game starts, and StoreStandIn.pays is set
 * just before the gate is answered. Run advances time, so the waits between taps decide which
 * point of an animation or popup change each assertion sees.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 6 to 12 and 18: the pack menu, playing, buying and restoring packs, the parent gate, the
/// mix and the pack update request.
/// </summary>
public class JobPackTests
{
    /// <summary>
    /// Returns the grid's pack cells in hierarchy order, which the assertions below take as the
    /// order Animals, Colours, Food.
    /// </summary>
    static ThemePackGridElement[] Elements(Host host)
    {
        return host.Find("Grid").GetComponentsInChildren<ThemePackGridElement>();
    }

    /// <summary>
    /// Builds the store product id that StoreStandIn.prices is keyed by; for example, packId "food"
    /// gives the bundle identifier followed by ".packs.food".
    /// </summary>
    static string Product(string packId)
    {
        return Application.bundleIdentifier + ".packs." + packId;
    }

    [Fact]
    public void PackMenuShowsEachPackWithCoverStateAndMixAndTheirBalloons()
    {
        Host host = JobSteps.Menu();
        host.Tap("Flashcards");
        // At 0.4 s the balloons have not begun to grow, so every baloonAnchor scale is still zero.
        host.Run(0.4f);
        ThemePackGridElement[] elements = Elements(host);
        Assert.Equal(new[] { "Animals", "Colours", "Food" }, elements.Select(e => e.packName.text));
        Assert.All(elements, e => Assert.Equal(Vector3.zero, e.baloonAnchor.localScale));
        // Animals and Colours start unlocked and Food starts locked, so each cell shows exactly
        // one of its two versions.
        Assert.Equal(new[] { true, true, false }, elements.Select(e => e.unlockedVersion.activeSelf));
        Assert.Equal(new[] { false, false, true }, elements.Select(e => e.lockedVersion.activeSelf));
        Assert.Equal("animals_unlocked", elements[0].unlockedImage.sprite.name);
        Assert.Equal("food_locked", elements[2].lockedImage.sprite.name);
        // By 2.9 s in total the balloons have grown to scale 1, compared to three decimal places.
        host.Run(2.5f);
        Assert.All(elements, e => Assert.Equal(1f, e.baloonAnchor.localScale.x, 3));
        Assert.Equal("Mix", JobSteps.Text(host, "ThemePackMix/Balloon/Name"));
    }

    [Fact]
    public void UnlockedPackPlaysItsNameAndFadesToTheGameAndBack()
    {
        // The clips are written before the game starts so that the pack name and both music tracks
        // can load.
        Support.WriteClip("ThemePacks/Audio/en/animals", 0.5f);
        Support.WriteClip("Audio/bgm_menu", 1);
        Support.WriteClip("Audio/bgm_game", 1);
        Host host = JobSteps.PackMenu("Match");
        AudioSource music = SingleTotem.instance.GetComponent<AudioSource>();
        host.Tap("Animals");
        // The tap plays the pack's name at once, opens the loading popup and has already switched
        // to the game music.
        Assert.NotNull(JobSteps.Sound("animals"));
        Assert.True(LoadGamePopup.instance != null);
        Assert.Equal("bgm_game", music.clip.name);
        // After 1.2 s the fade has reached the game screen, and the popup closes within another
        // 1.5 s.
        host.Run(1.2f);
        Assert.Equal("GameMatch", ScreenManager.instance.currentScreen.name);
        host.Run(1.5f);
        Assert.True(LoadGamePopup.instance == null);
        // Back fades to the pack menu without a loading popup left over, and the menu music plays
        // again.
        host.Tap("Back");
        host.Run(2.5f);
        Assert.Equal("PackMenu", ScreenManager.instance.currentScreen.name);
        Assert.True(LoadGamePopup.instance == null);
        Assert.Equal("bgm_menu", music.clip.name);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void LockedPackShowsTheMissingPriceWordWithoutStorePrices()
    {
        // No prices are set, so both price texts fall back to the unavailable word and the
        // discount row stays hidden.
        Host host = JobSteps.PackMenu("Flashcards");
        host.Tap("Food");
        host.Run(1);
        Assert.Equal("BuyPackPopup", JobSteps.Popup());
        Assert.Equal("Unlock Food", JobSteps.Text(host, "BuyPackPopup/Header"));
        Assert.Equal("Buy: unavailable", JobSteps.Text(host, "BuyPackPopup/Price"));
        Assert.Equal("All packs: unavailable", JobSteps.Text(host, "BuyPackPopup/AllPrice"));
        Assert.False(host.Find("BuyPackPopup").transform.FindChild("Discount").gameObject.activeSelf);
    }

    [Fact]
    public void LockedPackShowsItsPriceAndTheBundleDiscount()
    {
        Host host = JobSteps.PackMenu("Flashcards", () =>
        {
            // Food at 2.99 and all packs at 1.99 save 1 / 2.99 ≈ 33.4 %, which is shown floored as
            // 33.
            StoreStandIn.prices[Product("food")] = 2.99m;
            StoreStandIn.prices[Product("all")] = 1.99m;
        });
        host.Tap("Food");
        host.Run(1);
        Assert.Equal("Buy: 2.99", JobSteps.Text(host, "BuyPackPopup/Price"));
        Assert.Equal("All packs: 1.99", JobSteps.Text(host, "BuyPackPopup/AllPrice"));
        Assert.Equal("Save 33%", JobSteps.Text(host, "BuyPackPopup/Discount/Save"));
    }

    [Fact]
    public void UnpaidPurchasePassesTheGateShowsLoadingAndKeepsThePopup()
    {
        Host host = JobSteps.PackMenu("Flashcards");
        host.Tap("Food");
        host.Run(1);
        // Buy opens the parent gate first; the purchase starts only after the right answer is
        // typed.
        host.Tap("Buy");
        Assert.Equal("ChildLockPopup", JobSteps.Popup());
        JobSteps.AnswerGate(host);
        Assert.Equal("LoadingPopup", JobSteps.Popup());
        // pays is not set in this test, so the purchase ends unpaid. The buy popup comes back as
        // the only popup and food stays locked.
        host.Run(3);
        Assert.Equal("BuyPackPopup", JobSteps.Popup());
        Assert.Equal(1, ScreenManager.instance.popupsCount);
        Assert.False(ThemePackController.instance.GetState("food"));
    }

    [Fact]
    public void PaidBuyAllUnlocksThePacksRemembersAndUpdatesTheGrid()
    {
        Host host = JobSteps.PackMenu("Flashcards");
        host.Tap("Food");
        host.Run(1);
        host.Tap("BuyAll");
        // pays is set while the gate is open, so it is already in place when the purchase starts.
        StoreStandIn.pays = true;
        JobSteps.AnswerGate(host);
        Assert.Equal("LoadingPopup", JobSteps.Popup());
        host.Run(3);
        Assert.Equal(0, ScreenManager.instance.popupsCount);
        // The bundle purchase is stored as "1" under the key all, the same value
        // PackStateFollowsPurchasesAndTheAllBundle writes to open every pack.
        Assert.Equal("1", PlayerPrefs.GetString("all"));
        // The open grid refreshes in place, and the third cell, Food, now shows its unlocked
        // version.
        Assert.True(Elements(host)[2].unlockedVersion.activeSelf);
        Assert.False(Elements(host)[2].lockedVersion.activeSelf);
    }

    [Fact]
    public void ParentGateAsksInWordsClearsAWrongAnswerAndRunsTheRightOne()
    {
        // Index d holds the word for digit d, used to spell out the expected problem text.
        string[] words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
        Host host = JobSteps.Menu();
        host.Tap("MoreApps");
        host.Run(0.7f);
        ChildLockPopup gate = (ChildLockPopup)ScreenManager.instance.popups[0];
        string answer = gate.rightAnswer;
        // For example, the answer "307" must read "Parents: type\nthree zero seven".
        Assert.Equal("Parents: type\n" + string.Join(" ", answer.Select(d => words[d - '0'])), gate.problemText.text);
        // Makes a wrong answer of the same length by raising the first digit modulo 10: "307"
        // becomes "407" and "907" becomes "007".
        string wrong = (char)('0' + (answer[0] - '0' + 1) % 10) + answer.Substring(1);
        foreach (char digit in wrong)
            host.Tap("ChildLockPopup/" + digit);
        // Typed digits are shown joined by two spaces, and a full wrong entry tints the input
        // background so its green channel falls below 0.4.
        Assert.Equal(string.Join("  ", wrong.ToCharArray()), JobSteps.Text(host, "ChildLockPopup/Input/Digits"));
        Assert.True(gate.inputTextBg.color.g < 0.4f);
        // After 0.6 s the wrong entry is cleared, and no More Apps request has gone out.
        host.Run(0.6f);
        Assert.Equal(string.Empty, gate.inputText.text);
        Assert.Equal(0, ChartboostSDK.Chartboost.moreAppsRequests);
        // The right answer sends exactly one request, and the gate closes within a second.
        JobSteps.AnswerGate(host);
        Assert.Equal(1, ChartboostSDK.Chartboost.moreAppsRequests);
        host.Run(1);
        Assert.Equal(0, ScreenManager.instance.popupsCount);
    }

    [Fact]
    public void RestoreShowsLoadingThenTheNotification()
    {
        Host host = JobSteps.Menu();
        // Loading opens at once and, after 3 s, is replaced by the notification rather than
        // stacked under it.
        host.Tap("Restore");
        Assert.Equal("LoadingPopup", JobSteps.Popup());
        host.Run(3);
        Assert.Equal("RestoreNotification", JobSteps.Popup());
        Assert.Equal(1, ScreenManager.instance.popupsCount);
        Assert.Equal("Purchases restored", JobSteps.Text(host, "RestoreNotification/Message"));
    }

    [Fact]
    public void MixShakesTheCoversWhilePressedThenBlendsAndPlaysEveryUnlockedPack()
    {
        Support.WriteClip("Audio/fx_shake", 0.5f);
        Host host = JobSteps.PackMenu("Flashcards");
        host.Run(2);
        ThemePackGridElement[] elements = Elements(host);
        RectTransform[] covers = elements.Select(e => e.packAsset).ToArray();
        GameObject mix = host.Find("ThemePackMix");
        // A pointer down with no release keeps the mix pressed, so the covers keep shaking and the
        // balloons stay at scale zero.
        mix.GetComponent<DynamicUI>().OnPointerDown(new PointerEventData { position = mix.transform.position });
        host.Run(3);
        Assert.All(covers, c => Assert.NotNull(c.GetComponent<RectTransformShake>()));
        Assert.Contains(covers, c => c.anchoredPosition != Vector2.zero);
        Assert.All(elements, e => Assert.Equal(0f, e.baloonAnchor.localScale.x));

        // The tap releases the press: the shakes are removed, the covers move under Spot parents
        // and only the two unlocked packs are selected.
        host.Tap("ThemePackMix");
        Assert.All(covers, c => Assert.Null(c.GetComponent<RectTransformShake>()));
        Assert.All(covers, c => Assert.StartsWith("Spot", c.parent.name));
        Assert.Equal("animals,colors", GameSettings.selectedPacks);
        // The shake sound starts by 0.3 s, the covers shrink to scale 0.17 within another second
        // and the game opens within 3 more.
        host.Run(0.3f);
        Assert.NotNull(JobSteps.Sound("fx_shake"));
        host.Run(1);
        Assert.All(covers, c => Assert.Equal(0.17f, c.localScale.x, 3));
        host.Run(3);
        Assert.Equal("GameFlashcards", ScreenManager.instance.currentScreen.name);
        // 15 parts come from the 8 Animals words and the 7 Colours words; none comes from the
        // locked Food pack.
        Assert.Equal(15, GameFlashcards.flashcards.gameParts.Count);
        Assert.All(GameFlashcards.flashcards.gameParts, p => Assert.NotEqual("food", p.themePack));
    }

    [Theory]
    [InlineData(false, "ConnectionErrorPopup")]
    [InlineData(true, "BuyPackPopup")]
    public void PackUpdateRequestOpensTheBuyPopupOrAConnectionError(bool result, string popup)
    {
        Host host = JobSteps.PackMenu("Flashcards");
        // The cell is tapped by its object name, and Escape follows, before the grid's callbacks
        // are called directly.
        host.Tap("ThemePackGridElement#3");
        host.Run(1.5f);
        host.Key(KeyCode.Escape);
        host.Run(1);
        ThemePackGrid grid = host.Find("Grid").GetComponent<ThemePackGrid>();
        // Age confirmation is called first, then the update result decides which popup follows
        // loading, with exactly one popup left open.
        grid.AgeConfirmationCallback();
        grid.PackUpdateCallback(result);
        Assert.Equal("LoadingPopup", JobSteps.Popup());
        host.Run(2);
        Assert.Equal(popup, JobSteps.Popup());
        Assert.Equal(1, ScreenManager.instance.popupsCount);
    }
}
