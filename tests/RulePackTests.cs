/*
 * Checks the data and rules behind the pack menu and the store: decoding ThemePackList and
 * ThemePack XML, which packs PlayerPrefs purchases unlock, how BuyPackPopup shows the bundle
 * discount, and how ChildLockPopup compares the typed digits. The popup tests start a fresh game,
 * set prices or the gate's answer, then drive the game with Host taps and timed runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The rules the pack menu and the store rest on: reading the packs XML, which packs are unlocked,
/// the bundle's discount and the parent gate's answer.
/// </summary>
public class RulePackTests
{
    [Fact]
    public void PackListReadsNamesFlagsAndWords()
    {
        // Both "True" and "false" parse as the free flag, order counts from 1 by position, the
        // escaped \n in en becomes a real newline, and a pack with no Word elements gets an empty
        // list.
        ThemePackList list = Serialization.DecodeXML<ThemePackList>(
            "<ThemePackList>" +
            "<ThemePack id=\"sea\" free=\"True\" pt=\"Mar\" en=\"Sea\\nLife\" es=\"Mar\" de=\"Meer\" fr=\"Mer\" it=\"Mare\">" +
            "<Word id=\"1\" pt=\"peixe\" en=\"fish\" es=\"pez\" de=\"Fisch\" fr=\"poisson\" it=\"pesce\"/></ThemePack>" +
            "<ThemePack id=\"toys\" free=\"false\" pt=\"a\" en=\"b\" es=\"c\" de=\"d\" fr=\"e\" it=\"f\"></ThemePack>" +
            "</ThemePackList>");

        Assert.Equal(2, list.packs.Count);
        Assert.Equal(new[] { 1, 2 }, list.packs.Select(p => p.order));
        Assert.Equal("Sea\nLife", list.packs[0].en);
        Assert.True(list.packs[0].startsUnlocked);
        Assert.Equal("Fisch", list.packs[0].words[0].de);
        Assert.Equal("toys", list.packs[1].id);
        Assert.False(list.packs[1].startsUnlocked);
        Assert.Empty(list.packs[1].words);

        // A pack with no words, written as an empty element.
        ThemePack sky = Serialization.DecodeXML<ThemePack>("<ThemePack id=\"sky\" free=\"True\" pt=\"a\" en=\"b\" es=\"c\" de=\"Himmel\" fr=\"e\" it=\"f\"/>");
        Assert.Equal("sky", sky.id);
        Assert.True(sky.startsUnlocked);
        Assert.Equal("Himmel", sky.de);
    }

    [Theory]
    [InlineData(null, false, "animals,colors")]
    [InlineData("food", true, "animals,colors,food")]
    [InlineData("all", true, "animals,colors,food,all")]
    public void PackStateFollowsPurchasesAndTheAllBundle(string bought, bool foodOpen, string available)
    {
        // Buying food opens food alone. Buying all opens food and also puts all among the
        // available ids. Animals is open in each case.
        Host.Start(() => { if (bought != null) PlayerPrefs.SetString(bought, "1"); });

        Assert.True(ThemePackController.instance.GetState("animals"));
        Assert.Equal(foodOpen, ThemePackController.instance.GetState("food"));
        Assert.Equal(available, ThemePackController.instance.GetAvailablePackIDs());
    }

    [Theory]
    [InlineData(3.0, 1.0, "66")]
    [InlineData(1.0, 0.0, "100")]
    [InlineData(100.0, 99.5, "")]
    public void BuyPackDiscountIsFlooredAndBlankedOutsideOneToHundred(double food, double all, string discount)
    {
        // Expected discount: floor((food − all) / food × 100). Here 3 and 1 give 66, 1 and 0 give
        // 100, and 100 and 99.5 give 0, which lies outside 1 to 100, so the text is blank and the
        // row hidden.
        Host host = Host.Start(() =>
        {
            PlayerPrefs.SetString("learninglanguage", "en");
            StoreStandIn.prices[Application.bundleIdentifier + ".packs.food"] = (decimal)food;
            StoreStandIn.prices[Application.bundleIdentifier + ".packs.all"] = (decimal)all;
        });
        host.Run(1);
        host.Tap("Flashcards");
        host.Run(1.5f);
        host.Tap("ThemePackGridElement#3");
        host.Run(1);

        // screenTexts[3] holds the discount sentence and disableIfOffline[0] is the row it sits
        // in.
        BuyPackPopup popup = (BuyPackPopup)ScreenManager.instance.popups[0];
        Assert.Equal(LanguageManager.GetWord("buyalldiscount").Replace("%alldiscount%", discount + "%"), popup.screenTexts[3].text);
        Assert.Equal(discount != string.Empty, popup.disableIfOffline[0].activeSelf);
    }

    [Theory]
    [InlineData("007", true)]
    [InlineData("070", false)]
    public void ChildLockTakesAnswersWithLeadingZeros(string typed, bool passed)
    {
        Host host = Host.Start(() => PlayerPrefs.SetString("learninglanguage", "en"));
        host.Run(1);
        host.Tap("RateUs");
        host.Run(0.5f);
        ((ChildLockPopup)ScreenManager.instance.popups[0]).rightAnswer = "007";

        // The answer is fixed as "007". Typing "007" with its leading zeros opens one URL and
        // closes the gate, while "070" leaves the gate open.
        foreach (char digit in typed)
            host.Tap(digit.ToString());
        host.Run(1);

        Assert.Equal(passed, Application.openedURLs.Count == 1);
        Assert.Equal(passed ? 0 : 1, ScreenManager.instance.popups.Count);
    }
}
