/*
 * Gathers actions for UI events to call: loading scenes, playing sounds, switching screens and
 * popups, changing languages and game modes, purchases and opening store pages. Every instance
 * adds itself to a static list in Awake, and instance returns the first one still alive, so code
 * without a reference can reach one. Most methods forward to ScreenManager, AudioManager,
 * ResourcesManager, Settings or ThemePackController. The PlaySound overloads choose an AssetsPath
 * and a language, and the four-parameter PlaySound also parses modifiers written after the sound
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIEventHelper : MonoBehaviour
{
    #region instance

    protected virtual void Awake()
    {
        // Entries that compare equal to null are dropped before this one is added; for Unity
        // objects this includes destroyed ones.
        while (_instance.Contains(null))
            _instance.Remove(null);

        _instance.Add(this);
    }

    static List<UIEventHelper> _instance = new List<UIEventHelper>();
    public static UIEventHelper instance
    {
        get
        {
            while (_instance.Contains(null))
                _instance.Remove(null);

            // Throws if no live helper exists.
            return _instance[0];
        }
    }

    #endregion

    public void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void PlaySound(string name)
    {
        PlaySound(name, string.Empty, AssetsPath.Audio);
    }

    public void PlaySoundLocalized(string name)
    {
        PlaySound(name, ResourcesManager.currentLanguageCode, AssetsPath.LocalizationAudio);
    }

    public void PlaySoundLearning(string name)
    {
        PlaySound(name, Settings.learningLanguage, AssetsPath.LocalizationAudio);
    }

    public void PlaySoundPack(string name)
    {
        PlaySound(name, string.Empty, AssetsPath.ThemePacksAudio);
    }

    public void PlaySoundPackLocalized(string name)
    {
        PlaySound(name, ResourcesManager.currentLanguageCode, AssetsPath.ThemePacksAudioLoc);
    }

    public void PlaySoundPackLearning(string name)
    {
        PlaySound(name, Settings.learningLanguage, AssetsPath.ThemePacksAudioLoc);
    }

    string[] specialSoundParams = new string[] { ",loop", ",int", ",unique(" };
    /// <summary>
    /// A name without modifiers goes straight to AudioManager.NewSound, and the language is passed
    /// only when it is non-empty.
    /// </summary>
    public void PlaySound(string name, string language, AssetsPath path)
    {
        // A comma after the first character marks modifiers. For "bell, loop, unique(a)" the sound
        // is "bell", spaces are stripped from the rest, loop is set, and the text inside
        // unique(...) is hashed into uniqueID.
        int nameIndex = name.IndexOf(',');
        if (nameIndex > 0) // Detected modifiers, search manually
        {
            string removedName = name.Substring(0, name.IndexOf(','));

            name = name.Replace(" ", string.Empty);
            bool loop = name.Contains(specialSoundParams[0]);
            bool useInt = name.Contains(specialSoundParams[1]);
            int uniqueID = -1;
            int uniqueIndex = name.IndexOf(specialSoundParams[2]);
            // Empty parentheses use the absolute hash of the sound name instead, and a missing
            // closing parenthesis leaves uniqueID at -1.
            if (uniqueIndex > 0)
            {
                uniqueIndex += specialSoundParams[2].Length;
                string uniqueName = name.Substring(uniqueIndex);
                uniqueIndex = uniqueName.IndexOf(")");
                if (uniqueIndex > 0)
                {
                    uniqueName = uniqueName.Substring(0, uniqueIndex);
                    uniqueID = uniqueName.GetHashCode();
                }
                else if (uniqueIndex == 0)
                    uniqueID = Mathf.Abs(removedName.GetHashCode());
            }

            AudioManager.NewSound(removedName, path, true, language, loop, useInt, uniqueID);
        }
        else if (language == string.Empty)
            AudioManager.NewSound(name, path, true);
        else
            AudioManager.NewSound(name, path, true, language);
    }

    public void ChangeLanguage(string languageName)
    {
        ResourcesManager.SetLanguage(languageName);
    }

    public void ChangeLearningLanguage(string languageName)
    {
        Settings.SetLearningLanguage(languageName);
    }

    public void ChangeScreen(string name)
    {
        ScreenManager.instance.ChangeScreen(name, 0);
    }

    public void ChangeScreenRight(string name)
    {
        ScreenManager.instance.ChangeScreen(name, 1);
    }

    public void ChangeScreenLeft(string name)
    {
        ScreenManager.instance.ChangeScreen(name, -1);
    }

    public void ShowPopup(string name)
    {
        ScreenManager.instance.LoadPopup(name);
    }

    public void ShowLoadGamePopup()
    {
        ScreenManager.instance.ShowLoadGamePopup();
    }

    public void ChangeBGM(int track)
    {
        AudioManager.ChangeBGM(track);
    }

    public void Chartboost()
    {
        // The more-apps call runs only inside the callback given to ChildLockPopup.CallChildLock.
        ChildLockPopup.CallChildLock(() =>
        {
            ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
        });
    }

    public void SetRateReminderState(bool state)
    {
        PlayerPrefs.SetInt("ratereminder", state ? 1 : 0);
    }

    public void RestorePurchase()
    {
        // Both callbacks passed to LoadingPopup.CallLoading show the RestoreNotification popup,
        // and whatever CallLoading returns is handed to RestoreTransactions.
        ThemePackController.instance.RestoreTransactions(LoadingPopup.CallLoading(() =>
        {
            ShowPopup("RestoreNotification");
        }, () =>
        {
            ShowPopup("RestoreNotification");
        }));
    }

    #region Floating

    /// <summary>
    /// Each of the two menu object groups is skipped when its instance is null.
    /// </summary>
    public void MainMenuObjects(bool state)
    {
        if (MenuFloatingObjects.instance != null)
            if (state)
                MenuFloatingObjects.instance.Show();
            else
                MenuFloatingObjects.instance.Hide();

        if (MenuStaticObjects.instance != null)
            if (state)
                MenuStaticObjects.instance.Show();
            else
                MenuStaticObjects.instance.Hide();
    }

    public void MainMenuSetReference(RectTransform obj)
    {
        if (MenuFloatingObjects.instance != null)
            MenuFloatingObjects.instance.SetObjToFollow(obj);

        if (MenuStaticObjects.instance != null)
            MenuStaticObjects.instance.SetObjToFollow(obj);
    }

    #endregion

    public void PurchasePackage(string id)
    {
        ThemePackController.instance.Purchase(id);
    }

    /// <summary>
    /// The mode index is also the UIBackground theme index: 0 selects menuTheme and 1..3 select the
    /// mode themes.
    /// </summary>
    public void ChangeGameMode(int mode)
    {
        ScreenManager.instance.selectedGameMode = mode;
        UIBackground.instance.ChangeTheme(mode);
    }

    public void OpenExternalLink(string link)
    {
        Application.OpenURL(link);
    }

    public void Quit()
    {
        Application.Quit();
    }

    #region Misc

    public void OpenNorvaroStorePage()
    {
        OpenExternalLink
        ("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    /// <summary>
    /// Unlike the developer page above, this page opens only through the ChildLockPopup callback.
    /// </summary>
    public void OpenGameStorePage()
    {
        ChildLockPopup.CallChildLock(() =>
        {
            OpenExternalLink
            ("https://play.google.com/store/apps/details?id=APP_ID");
        });
    }

    #endregion

    public void Log(string text)
    {
        Debug.Log(text);
    }
}
