/*
 * Checks the rules the three games follow once a pack opens: which words and language columns
 * GameSettings receives, how GameMemory sizes its board, when GameFlashcards moves, and how
 * GameMatch lays out its letters and pins. Play starts a game with the given learning and
 * interface languages and taps a mode's first pack. When packs is given, it overwrites
 * GameSettings.selectedPacks after the tap but before the game loads. Some tests reach into game
 * state directly, trimming a pack's words or replacing the private setups array by reflection, to
 * get board sizes the packs alone would not give.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the three games rest on: which words and languages a game gets, the memory board
/// sizes, the flashcards' moves and the match game's letters.
/// </summary>
public class RuleGameTests
{
    /// <summary>
    /// Picks the mode and the first pack as a user does; packs, when given, stands for the tapped
    /// pack's ids on their way to the game.
    /// </summary>
    static Host Play(string mode, string packs, string learning = "en", string language = "en")
    {
        Host host = Host.Start(() => { PlayerPrefs.SetString("learninglanguage", learning); PlayerPrefs.SetString("language", language); });
        host.Run(1);
        host.Tap(mode);
        host.Run(1.5f);
        host.Tap("ThemePackGridElement");
        // selectedPacks is replaced between the tap and the load, so the game reads this list
        // instead of the tapped pack.
        if (packs != null)
            GameSettings.selectedPacks = packs;
        host.Run(2.5f);
        return host;
    }

    /// <summary>
    /// From " animals , nope,colors," the game must take 15 words: 8 from animals and 7 from
    /// colors, with nothing from the unknown id or the empty entry.
    /// </summary>
    [Theory]
    [InlineData(" animals , nope,colors,", "de", "fr", 15, "de,fr,pt,en,es,it")]
    [InlineData("colors", "it", "pt", 7, "it,pt,en,es,de,fr")]
    public void GameInitTakesThePacksAndPutsLearningThenInterfaceLanguageFirst(string packs, string learning, string language, int words, string order)
    {
        Play("Flashcards", packs, learning, language);
        GameSettings game = GameSettings.instance;

        Assert.Equal(words, game.gameParts.Count);
        // Column i must match the Word field named codes[i]. For example, learning de with
        // interface fr gives de, then fr, then the rest in the order pt, en, es, it.
        string[] codes = order.Split(',');
        for (int i = 0; i < codes.Length; i++)
            for (int k = 0; k < words; k++)
                Assert.Equal(typeof(LanguageManager.Word).GetField(codes[i]).GetValue(game.gameParts[k].word), game.GetWordString(i, k));
    }

    static MemoryGamePart[] Dealt()
    {
        // Cards whose entering flag is not set are not counted as dealt.
        return UnityEngine.Object.FindObjectsOfType<MemoryGamePart>().Where(p => p.entering).ToArray();
    }

    [Theory]
    [InlineData("animals", 6)]
    [InlineData("animals,colors", 12)]
    public void MemoryBoardGrowsOnlyAsFarAsTheWordsGo(string packs, int largestPairs)
    {
        Host host = Play("Memory", packs);
        GameMemory game = (GameMemory)GameSettings.instance;
        // Both pack choices start with 6 pairs on 12 cards.
        Assert.Equal(12, Dealt().Length);

        // With 8 animal words the board cannot grow past 6 pairs; with 15 words, two steps reach
        // 12 pairs.
        for (int i = 0; i < 2; i++)
        {
            host.Tap("Plus");
            host.Run(1.5f);
        }
        Assert.Equal(largestPairs, game.pairsRemaining);
        Assert.Equal(largestPairs * 2, Dealt().Length);

        // Four Minus taps stop at 3 pairs on 6 cards.
        for (int i = 0; i < 4; i++)
        {
            host.Tap("Minus");
            host.Run(1.5f);
        }
        Assert.Equal(3, game.pairsRemaining);
        Assert.Equal(6, Dealt().Length);
    }

    [Fact]
    public void MemoryBoardStartsSmallerWhenTheWordsAreFew()
    {
        Host host = JobSteps.PackMenu("Memory");
        // Removing four of the eight animal words leaves too few for the usual 6 pairs, so the
        // board opens at 3 pairs.
        ThemePackController.instance.GetPackage("animals").words.RemoveRange(4, 4);
        host.Tap("Animals");
        host.Run(2.2f);

        Assert.Equal(3, ((GameMemory)GameSettings.instance).pairsRemaining);
        Assert.Equal(6, Dealt().Length);
    }

    [Fact]
    public void MemoryOddGridDropsTheLastCell()
    {
        Host host = Play("Memory", null);
        GameMemory game = (GameMemory)GameSettings.instance;
        // Setups become 3×3 and 4×3. After Minus, the 3×3 board deals 4 pairs on 8 cards, one cell
        // short of nine, with each part appearing exactly twice.
        typeof(GameMemory).GetField("setups", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, new Point[] { new Point(3, 3), new Point(4, 3) });

        host.Tap("Minus");
        host.Run(1.5f);

        Assert.Equal(4, game.pairsRemaining);
        MemoryGamePart[] cards = Dealt();
        Assert.Equal(8, cards.Length);
        Assert.All(cards.GroupBy(c => c.part), g => Assert.Equal(2, g.Count()));
    }

    [Fact]
    public void FlashcardsMoveOnlyPastATenthAndWrapAtBothEnds()
    {
        Host host = Play("Flashcards", null);
        GameFlashcards game = GameFlashcards.flashcards;
        string first = game.gameParts[0].id, last = game.gameParts[game.gameParts.Count - 1].id;

        // A drag of 9% of spawnDistance snaps back. At 11% the card moves: going back from the
        // first part wraps to the last, and going forward again wraps to the first.
        game.Drag(0.09f * game.spawnDistance);
        host.Run(1);
        Assert.Equal(first, game.currentPart.id);

        game.Drag(-0.11f * game.spawnDistance);
        host.Run(1);
        Assert.Equal(last, game.currentPart.id);

        game.Drag(0.11f * game.spawnDistance);
        host.Run(1);
        Assert.Equal(first, game.currentPart.id);
    }

    [Theory]
    [InlineData("Flashcards")]
    [InlineData("Match")]
    public void ShortListsSlideTheNextWordInFromBesideTheCurrentOne(string mode)
    {
        // Food is unlocked in PlayerPrefs before the start. After three left swipes, the last
        // without a wait, there are 6 object parts, and the fourth already lies between 0 and 2048
        // on x.
        Host host = JobSteps.PackMenu(mode, () => PlayerPrefs.SetString("food", "1"));
        host.Tap("Food");
        host.Run(2.2f);
        GameSettings game = GameSettings.instance;

        for (int i = 0; i < 3; i++)
        {
            host.Drag("Swipe", -400, 0);
            if (i < 2)
                host.Run(1.5f);
        }

        Assert.Equal(6, game.objectParts.Count);
        Assert.InRange(game.objectParts[3].anchoredPosition.x, 0, 2048);
    }

    [Theory]
    [InlineData(45, true)]
    [InlineData(55, false)]
    public void MatchPinStampsOnlyWithinTheAcceptRange(float dy, bool stamped)
    {
        Host host = Play("Match", null);
        MatchGamePart part = UnityEngine.Object.FindObjectsOfType<MatchGamePart>().Single();
        GameObject pin = part.pinController.letters[0];
        string letter = pin.GetComponentInChildren<Text>().text.ToLower();
        int slot = part.letters.IndexOf(letter);
        // The drag vector runs from the first pin to the slot holding its letter. An extra dy of
        // 45 stamps the letter and empties the slot; 55 leaves the letter in place.
        Vector3 move = part.lettersRects[slot].position - pin.transform.position;

        host.Drag("Pins/MatchPin", move.x, move.y + dy);

        Assert.Equal(stamped ? string.Empty : letter, part.letters[slot]);
    }

    /// <summary>
    /// In Spanish only the last word, "mar", becomes letters and the rest shows as extra text; in
    /// Portuguese the letters are "cavalomarinho" and the extra text is hidden.
    /// </summary>
    [Theory]
    [InlineData("es", "CABALLITO DE", "mar")]
    [InlineData("pt", "", "cavalomarinho")]
    public void MatchLongWordsKeepTheirLastWordForTheLetters(string learning, string extra, string letters)
    {
        Play("Match", "animals", learning);
        GameMatch game = GameMatch.match;
        // The part with id 6 is built directly, so its letters can be checked without playing up
        // to it.
        int seahorse = game.gameParts.FindIndex(p => p.id == "6");

        MatchGamePart part = game.CreatePart(seahorse).GetComponent<MatchGamePart>();

        Assert.Equal(extra, part.letterController.extra.text);
        Assert.Equal(extra != string.Empty, part.letterController.extra.gameObject.activeSelf);
        Assert.Equal(letters, string.Concat(part.letters));
        string pins = string.Concat(part.pinController.letters.Select(p => p.GetComponentInChildren<Text>().text.ToLower()));
        // The pins hold the same letters in another order, so both sides are sorted before
        // comparing.
        Assert.Equal(letters.OrderBy(c => c), pins.OrderBy(c => c));
    }
}
