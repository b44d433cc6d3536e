using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The steps the job tests share: a game whose learning language was chosen before, the way into
/// the pack menu and a game, the parent gate's answer, and what the screen shows and plays.
/// </summary>
public static class JobSteps
{
    /// <summary>
    /// A fresh game on the main menu, English chosen as the learning language at an earlier run.
    /// </summary>
    public static Host Menu(Action setup = null)
    {
        Host host = Host.Start(() =>
        {
            PlayerPrefs.SetString("learninglanguage", "en");
            if (setup != null)
                setup();
        });
        host.Run(1);
        return host;
    }

    public static Host PackMenu(string mode, Action setup = null)
    {
        Host host = Menu(setup);
        host.Tap(mode);
        host.Run(1.5f);
        return host;
    }

    public static Host Game(string mode, string pack)
    {
        Host host = PackMenu(mode);
        host.Tap(pack);
        host.Run(2.2f);
        return host;
    }

    /// <summary>
    /// Sounds for the pack's words in English, for the games to speak.
    /// </summary>
    public static void WriteWordClips(string pack, int words)
    {
        for (int id = 1; id <= words; id++)
            Support.WriteClip("ThemePacks/Audio/en/" + pack + "/" + id, 0.5f);
    }

    /// <summary>
    /// Types the open parent gate's answer on its keypad.
    /// </summary>
    public static void AnswerGate(Host host)
    {
        host.Run(0.7f);
        foreach (char digit in ((ChildLockPopup)ScreenManager.instance.popups[0]).rightAnswer)
            host.Tap("ChildLockPopup/" + digit);
    }

    public static string Text(Host host, string path)
    {
        return host.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// The newest open popup's name, or null.
    /// </summary>
    public static string Popup()
    {
        return ScreenManager.instance.popupsCount > 0 ? ScreenManager.instance.popups[0].name : null;
    }

    /// <summary>
    /// The sound of that name now playing, or null.
    /// </summary>
    public static AudioSource Sound(string name)
    {
        foreach (AudioSource source in SingleTotem.instance.GetComponentsInChildren<AudioSource>())
            if (source.gameObject.name == name && source.isPlaying)
                return source;
        return null;
    }
}
