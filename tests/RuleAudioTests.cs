/*
 * Checks how UIEventHelper.PlaySound handles the modifiers written after a sound's name, and how
 * the stored mute flag reaches each AudioSource. Start launches a fresh game with English chosen
 * and the given mute value in PlayerPrefs, and writes two clips before anything loads. Sounds
 * collects the sources on the child objects of SingleTotem's object and leaves out the source on
 * that object itself.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules sounds rest on: the name modifiers UIEventHelper.PlaySound reads, the sound ids
/// AudioManager keeps apart and mute.
/// </summary>
public class RuleAudioTests
{
    static Host Start(int mute)
    {
        return Host.Start(() =>
        {
            PlayerPrefs.SetString("learninglanguage", "en");
            PlayerPrefs.SetInt("mute", mute);
            // The clips last 5 s, so neither one ends before the assertions run.
            Support.WriteClip("Audio/rule_a", 5);
            Support.WriteClip("Audio/rule_b", 5);
        });
    }

    /// <summary>
    /// The sounds playing on their own objects under the AudioManager, oldest first.
    /// </summary>
    static AudioSource[] Sounds()
    {
        return SingleTotem.instance.GetComponentsInChildren<AudioSource>().Where(s => s.gameObject != SingleTotem.instance.gameObject).ToArray();
    }

    /// <summary>
    /// The first sound stops when the second carries "int" or the same named unique id. An empty
    /// unique() stops it only when both sounds have the same name.
    /// </summary>
    [Theory]
    [InlineData("rule_a, loop", "rule_a", true)]
    [InlineData("rule_a", "rule_b, int", false)]
    [InlineData("rule_a, unique(x)", "rule_b, unique(x)", false)]
    [InlineData("rule_a, unique()", "rule_a, unique()", false)]
    [InlineData("rule_a, unique()", "rule_b, unique()", true)]
    public void PlaySoundModifiersLoopInterruptAndReplaceByUniqueId(string first, string second, bool firstPlays)
    {
        Start(0);

        UIEventHelper.instance.PlaySound(first);
        UIEventHelper.instance.PlaySound(second);

        AudioSource[] sounds = Sounds();
        Assert.Equal(2, sounds.Length);
        Assert.Equal(firstPlays, sounds[0].isPlaying);
        Assert.Equal(first.Contains("loop"), sounds[0].loop);
        Assert.True(sounds[1].isPlaying);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void MuteIsRememberedAndReachesEverySound(int stored)
    {
        Host host = Start(stored);
        host.Run(1);
        UIEventHelper.instance.PlaySound("rule_a");
        // A stored 1 mutes sounds from the start.
        Assert.Equal(stored == 1, Sounds()[0].mute);

        // Mute flips the flag, saves the flipped value and applies it to every source, including
        // the one played afterwards.
        host.Tap("Mute");
        UIEventHelper.instance.PlaySound("rule_b");

        Assert.Equal(stored == 0, AudioManager.mute);
        Assert.Equal(1 - stored, PlayerPrefs.GetInt("mute", -1));
        Assert.All(SingleTotem.instance.GetComponentsInChildren<AudioSource>(), s => Assert.Equal(stored == 0, s.mute));
    }
}
