using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the sounds and the background music; lives on the SingleTotem object. Each sound plays
/// on its own child object, and a sound whose clip is missing does not play.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager instance;

    /// <summary>
    /// Remembered in PlayerPrefs; muted sources keep playing without sound.
    /// </summary>
    public static bool mute;

    AudioSource bgm;
    List<AudioSource> sounds = new List<AudioSource>();
    List<int> soundIds = new List<int>();

    void Awake()
    {
        if (instance == null)
            instance = this;
        mute = PlayerPrefs.GetInt("mute", 0) == 1;
        bgm = gameObject.AddComponent<AudioSource>();
        bgm.loop = true;
        bgm.mute = mute;
    }

    /// <summary>
    /// Sounds that stopped playing are destroyed.
    /// </summary>
    void Update()
    {
        for (int i = sounds.Count - 1; i >= 0; i--)
        {
            if (!sounds[i].isPlaying)
            {
                Destroy(sounds[i].gameObject);
                sounds.RemoveAt(i);
                soundIds.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Toggles mute, remembers it and applies it to every source and the mute toggle's feedback.
    /// </summary>
    public void setMute()
    {
        mute = !mute;
        PlayerPrefs.SetInt("mute", mute ? 1 : 0);
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
            source.mute = mute;
        if (MuteCheckToggle.instance != null)
            MuteCheckToggle.instance.SetMuteFeedback();
    }

    #region Sounds

    public static void NewSound(string name, AssetsPath path, bool autoDestroy)
    {
        NewSound(name, path, autoDestroy, ResourcesManager.currentLanguageCode);
    }

    public static void NewSound(string name, AssetsPath path, bool autoDestroy, string language)
    {
        NewSound(name, path, autoDestroy, language, -1);
    }

    public static void NewSound(string name, AssetsPath path, bool autoDestroy, string language, int uniqueId)
    {
        NewSound(name, path, autoDestroy, language, false, false, uniqueId);
    }

    /// <summary>
    /// Plays the clip name from path in the language. autoDestroy: the sound's object is destroyed
    /// once it stops playing (every caller asks for it). interrupt: the sound stops every other
    /// sound playing. uniqueId: -1 for none; a new sound stops the playing one with the same id.
    /// </summary>
    public static void NewSound(string name, AssetsPath path, bool autoDestroy, string language, bool loop, bool interrupt, int uniqueId)
    {
        AudioClip clip = ResourcesManager.Load<AudioClip>(path, name, language);
        if (clip == null)
            return;

        for (int i = 0; i < instance.sounds.Count; i++)
            if (interrupt || (uniqueId != -1 && instance.soundIds[i] == uniqueId))
                instance.sounds[i].Stop();

        GameObject go = new GameObject(name);
        go.transform.SetParent(instance.transform);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.mute = mute;
        source.Play();
        if (autoDestroy)
        {
            instance.sounds.Add(source);
            instance.soundIds.Add(uniqueId);
        }
    }

    /// <summary>
    /// Music on one looping source: 0 the menu's, 1 the games'. The current track keeps playing.
    /// </summary>
    public static void ChangeBGM(int track)
    {
        AudioClip clip = ResourcesManager.Load<AudioClip>(AssetsPath.Audio, track == 0 ? "bgm_menu" : "bgm_game");
        AudioSource bgm = instance.bgm;
        if (clip == bgm.clip && bgm.isPlaying)
            return;
        bgm.Stop();
        bgm.clip = clip;
        if (clip != null)
            bgm.Play();
    }

    #endregion
}
