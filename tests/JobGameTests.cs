/*
 * Plays the flashcards, match and memory games through a Host started by JobSteps.Game on the
 * animals pack. The tests compare what is shown with the game's currentPart and check sounds
 * through JobSteps.Sound. Support.WriteClip writes audio before the step that plays it. Run calls
 * between actions let card turns, pin returns and deals finish, so their durations and order
 * matter. The helpers find objects by path or name and pick pins, slots and cards from the live
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 13 to 15: the flashcards, match and memory games.
/// </summary>
public class JobGameTests
{
    static string Word(Host host)
    {
        // The word text lives under the current card, so the helper reads the shown word wherever
        // the card is replaced.
        return JobSteps.Text(host, "Cards/FlashcardsGamePart/Card/Word0");
    }

    [Fact]
    public void FlashcardsSpeakAndMoveByButtonsSwipesAndIdleTime()
    {
        JobSteps.WriteWordClips("animals", 8);
        Host host = JobSteps.Game("Flashcards", "animals");
        GameFlashcards game = GameFlashcards.flashcards;
        string first = Word(host);
        Assert.Equal(game.currentPart.word.en, first);
        Assert.Equal(game.currentPart.id, host.Find("Picture").GetComponent<Image>().sprite.name);
        Assert.NotNull(JobSteps.Sound("animals/" + game.currentPart.id));

        host.Tap("Next");
        host.Run(1);
        string second = Word(host);
        Assert.NotEqual(first, second);
        // After Next only one card object is left under Cards, so the old card is removed rather
        // than kept.
        Assert.Single(host.Find("Cards").GetComponentsInChildren<FlashcardsGamePart>());
        // A 250-unit swipe to the right goes back to the first word, while an 8-unit swipe leaves
        // it unchanged.
        host.Drag("Swipe", 250, 0);
        host.Run(1);
        Assert.Equal(first, Word(host));
        host.Drag("Swipe", -8, 0);
        host.Run(1);
        Assert.Equal(first, Word(host));
        host.Tap("Previous");
        host.Run(1);
        // Previous from the first word shows a different word. After 10.5 idle seconds the first
        // word is shown again.
        string last = Word(host);
        Assert.NotEqual(first, last);
        host.Run(10.5f);
        Assert.Equal(first, Word(host));

        // The German clip is written after the game starts. Assert.Same then checks that tapping
        // Word3 plays the clip ResourcesManager loads for "de" for the current part.
        Support.WriteClip("ThemePacks/Audio/de/animals/" + game.currentPart.id, 0.5f);
        host.Run(1);
        host.Tap("Word3");
        Assert.Equal(game.currentPart.word.de, JobSteps.Text(host, "Word3"));
        AudioClip german = ResourcesManager.Load<AudioClip>(AssetsPath.ThemePacksAudioLoc, "animals/" + game.currentPart.id, "de");
        Assert.Same(german, JobSteps.Sound("animals/" + game.currentPart.id).clip);
    }

    /// <summary>
    /// Drags the first pin onto the first open slot whose letter is the pin's, or when wrong,
    /// another letter; gives the pin's letter.
    /// </summary>
    static string DropPin(Host host, bool right)
    {
        GameObject pin = host.Find("Pins/MatchPin");
        string letter = pin.GetComponentInChildren<Text>().text;
        // Filled slots are the ones whose colour is Color.clear, so only open slots are
        // candidates. With right false and pin "C", the first open slot not showing "C" is chosen;
        // First throws if no slot fits.
        Image slot = host.Find("Letters").GetComponentsInChildren<Image>()
            .First(s => s.color != Color.clear && (s.GetComponentInChildren<Text>().text == letter) == right);
        // The drag distance is the world offset from pin to slot, so the pin lands on the slot's
        // position.
        Vector3 move = slot.transform.position - pin.transform.position;
        host.Drag("Pins/MatchPin", move.x, move.y);
        return letter;
    }

    [Fact]
    public void MatchStampsDroppedPinsOnTheirSlotsAndMovesOnAfterTheLastLetter()
    {
        JobSteps.WriteWordClips("animals", 8);
        Support.WriteClip("Audio/fx_letterMatch", 0.5f);
        Host host = JobSteps.Game("Match", "animals");
        GameMatch game = GameMatch.match;
        string word = game.currentPart.word.en.ToUpper();
        Assert.Equal(word, string.Concat(host.Find("Letters").GetComponentsInChildren<Text>().Select(t => t.text)));
        // The pins hold the same letters as the word in any order; sorting both sides compares
        // them as multisets.
        Assert.Equal(word.OrderBy(c => c), host.Find("Pins").GetComponentsInChildren<Text>().SelectMany(t => t.text).OrderBy(c => c));

        GameObject pin = host.Find("Pins/MatchPin");
        Vector3 start = pin.transform.position;
        // DropPin takes this same first pin, so the clip written here is the letter sound the
        // wrong drop must play.
        Support.WriteClip("Localization/en/Audio/alphabet/" + pin.GetComponentInChildren<Text>().text.ToLower(), 0.5f);
        string letter = DropPin(host, false);
        Assert.NotNull(JobSteps.Sound("alphabet/" + letter.ToLower()));
        host.Run(1);
        // A wrong drop sends the pin back to within one unit of its start, and every pin still
        // carries DynamicUI.
        Assert.True(Vector2.Distance(start, pin.transform.position) < 1);
        Assert.Equal(word.Length, host.Find("Pins").GetComponentsInChildren<DynamicUI>().Length);

        DropPin(host, true);
        host.Run(0.45f);
        Assert.NotNull(host.Find("MatchGamePart/Stars"));
        Assert.NotNull(JobSteps.Sound("fx_letterMatch"));
        // A right drop clears one slot's colour, so the count of open slots falls by one.
        Assert.Equal(word.Length - 1, host.Find("Letters").GetComponentsInChildren<Image>().Count(s => s.color != Color.clear));
        host.Run(0.2f);
        // The first right drop already used one pin, so word.Length - 1 more drops finish the
        // word.
        for (int i = 1; i < word.Length; i++)
        {
            DropPin(host, true);
            host.Run(0.6f);
        }
        Assert.Empty(host.Find("Pins").GetComponentsInChildren<Text>());
        host.Run(0.5f);
        Assert.NotNull(JobSteps.Sound("animals/" + game.currentPart.id));
        host.Run(2);
        // Two and a half seconds after the last pin, a new word is dealt with one pin per letter.
        Assert.NotEqual(word, game.currentPart.word.en.ToUpper());
        Assert.Equal(game.currentPart.word.en.Length, host.Find("Pins").GetComponentsInChildren<Text>().Length);
    }

    static List<MemoryGamePart> Cards(Host host)
    {
        return host.Find("GameMemory").GetComponentsInChildren<MemoryGamePart>().ToList();
    }

    static void TurnPair(Host host, MemoryGamePart a, MemoryGamePart b)
    {
        // By the names the screen prints: matched cards, shrunk to nothing, are not counted.
        List<MemoryGamePart> shown = Cards(host).Where(c => c.transform.localScale.x > 0).ToList();
        // Taps use 1-based indices among the cards still shown, so a pair is found by its place in
        // that filtered list.
        host.Tap("MemoryGamePart#" + (shown.IndexOf(a) + 1));
        host.Tap("MemoryGamePart#" + (shown.IndexOf(b) + 1));
    }

    [Fact]
    public void MemoryDealsPairsTurnsBackMismatchesScalesPairsAndDealsAgainAfterTheWin()
    {
        Support.WriteClip("Localization/en/Audio/very_good", 0.5f);
        Host host = JobSteps.Game("Memory", "animals");
        GameMemory game = (GameMemory)GameSettings.instance;
        List<MemoryGamePart> cards = Cards(host);
        Assert.Equal(12, cards.Count);
        // Twelve cards in six groups of two: every part id is dealt exactly twice.
        Assert.All(cards.GroupBy(c => c.part), pair => Assert.Equal(2, pair.Count()));

        MemoryGamePart first = cards[0], other = cards.First(c => c.part != first.part);
        TurnPair(host, first, other);
        host.Run(0.8f);
        // Both cards of a mismatch stay face up at 0.8 seconds and are both face down 1.5 seconds
        // later.
        Assert.True(first.frontGO.activeSelf && other.frontGO.activeSelf);
        host.Run(1.5f);
        Assert.True(first.backGO.activeSelf && !first.frontGO.activeSelf && !other.frontGO.activeSelf);

        foreach (IGrouping<int, MemoryGamePart> pair in cards.GroupBy(c => c.part))
        {
            TurnPair(host, pair.First(), pair.Last());
            host.Run(1.2f);
            // A matched pair shrinks to zero scale within 1.2 seconds.
            Assert.All(pair, c => Assert.Equal(0f, c.transform.localScale.x));
        }
        Assert.True(host.Find("ExplosionAnimation").transform.GetChild(0).gameObject.activeSelf);
        Assert.NotNull(JobSteps.Sound("very_good"));
        host.Run(3);
        // Three seconds after the win, twelve full-size cards are dealt again and six pairs
        // remain.
        Assert.Equal(12, Cards(host).Count(c => c.transform.localScale.x == 1));
        Assert.Equal(6, game.pairsRemaining);
        MemoryGamePart dealt = Cards(host).First(c => c.transform.localScale.x == 1);
        // Tapping by bare name turns the first full-size card, which the test kept as dealt.
        host.Tap("MemoryGamePart");
        host.Run(0.8f);
        Assert.True(dealt.frontGO.activeSelf);

        host.Tap("Minus");
        host.Run(2);
        // Minus halves the shown cards to six. Plus restores twelve, and a second Plus leaves
        // twelve, so twelve is the upper bound.
        Assert.Equal(6, Cards(host).Count(c => c.transform.localScale.x > 0));
        host.Tap("Plus");
        host.Run(2);
        Assert.Equal(12, Cards(host).Count(c => c.transform.localScale.x > 0));
        host.Tap("Plus");
        host.Run(2);
        Assert.Equal(12, Cards(host).Count(c => c.transform.localScale.x > 0));
    }
}
