/*
 * Builds and swaps UI screens that are loaded as prefabs through ResourcesManager. Start clears
 * placeholder backgrounds, adds the dimmer on top and opens the starting screen. ChangeScreen and
 * ChangeScreenForced set the transitioning flag and run a coroutine that puts in the new screen,
 * slides the screens with a temporary ScreenMover and then calls EndExit on the old one. Escape
 * calls back on the first open popup or on the current screen. Popups are created scaled to zero
 * under this transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps track of all current screens, creating, destroying, and transitioning between them.
/// Contains reference to the current UIScreen
/// </summary>
public class ScreenManager : MonoBehaviour
{
    public int selectedGameMode;

    public static ScreenManager instance { get; private set; }
    public RectTransform rectTransform { get; protected set; }
    public UIScreen currentScreen { get; private set; }
    /// <summary>
    /// ChangeScreen and the Escape handling read this count, but nothing here changes it.
    /// </summary>
    public int popupsCount = 0;

    public ScreenDimmer dimmer { get; protected set; }
    public string startingScreenName = "MainMenu";
    public float transitionTime = 1;
    public AnimationCurve transitionCurve = new AnimationCurve();
    public List<UIPopup> popups = new List<UIPopup>();
    /// <summary>
    /// Starts true, so no screen change or Escape handling happens before Start finishes setting
    /// up.
    /// </summary>
    public bool transitioning = true;

	void Awake ()
	{
        instance = this;
        rectTransform = GetComponent<RectTransform>();
    }

    void Start()
    {
        // Removes every UIScreenBase object in the scene before the first real screen is built.
        UIScreenBase[] bkgs = FindObjectsOfType<UIScreenBase>();
        for (int i = 0; i < bkgs.Length; i++)
            Destroy(bkgs[i].gameObject);

        CreateDimmer();

        transitioning = false;
        ChangeScreen(startingScreenName, 0);
        
        // Compares against the literal text "null", not a null reference.
        if(Settings.learningLanguage == "null"){
            CreatePopup("LanguagePopup");
        }
    }

    void Update()
    {
        // Escape is ignored during a transition and while the load-game popup exists. Otherwise it
        // goes to the first popup in the list if popupsCount is positive, else to the current
        // screen.
        if(!transitioning && LoadGamePopup.instance == null && Input.GetKeyDown(KeyCode.Escape))
        {
            if (popupsCount > 0)
            {
                popups[0].ExecuteBack();
            }
            else
                currentScreen.ExecuteBack();
        }
        // Pressing C in a debug build wipes all PlayerPrefs.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.C))
            PlayerPrefs.DeleteAll();
    }

    void CreateDimmer()
    {
        GameObject go = Instantiate(ResourcesManager.Load<GameObject>(AssetsPath.Utils, "ScreenDimmer"));
        if (go != null)
        {
            go.name = "ScreenDimmer";
            dimmer = go.GetComponent<ScreenDimmer>();
            if (dimmer != null)
            {
                // The dimmer is made the last sibling so it draws over every screen added before
                // it.
                SetParent(dimmer.rectTransform, rectTransform);
                dimmer.rectTransform.SetAsLastSibling();
            }
            else Destroy(go);
        }
    }

    public void ChangeScreen(string name, int direction)
    {
        
        // Does nothing while a transition runs or any popup is counted. ChangeScreenForced below
        // skips the popup check.
        if (!transitioning && popupsCount == 0)
        {
            transitioning = true;
            StartCoroutine(ChangeScreenProcess(name, direction));
            UIBackground.instance.Move(direction, transitionTime, transitionCurve);
        }
    }

    public void ChangeScreenForced(string name, int direction = 0)
    {
        if (!transitioning)
        {
            transitioning = true;
            StartCoroutine(ChangeScreenProcess(name, direction));
            UIBackground.instance.Move(direction, transitionTime, transitionCurve);
        }
    }

    IEnumerator ChangeScreenProcess(string nextScreen, int direction)
    {
        // A prefab that fails to load or lacks a UIScreen clears the transitioning flag and leaves
        // the current screen unchanged.
        GameObject go = Instantiate(ResourcesManager.Load<GameObject>(AssetsPath.Screens, nextScreen));
        UIScreen s = null;
        if (go != null)
        {
            go.name = nextScreen;
            s = go.GetComponent<UIScreen>();
            if (s != null)
            {
                SetParent(s.rectTransform, rectTransform);
                UIScreen oldScreen = currentScreen;
                // currentScreen already points at the new screen while the old one is still
                // exiting, so ScreenDimmer and Escape see the new one.
                currentScreen = s;
                if (oldScreen != null)
                {
                    oldScreen.BeginExit();
                    // A direction of 0 swaps at once without sliding. Its sign sets which way the
                    // screens move.
                    if (direction != 0)
                    {

                        ScreenMover mover = gameObject.AddComponent<ScreenMover>();
                        mover.Init(currentScreen.rectTransform, oldScreen.rectTransform, direction, rectTransform.rect.width, transitionTime, transitionCurve);
                        while (!mover.done)
                            yield return new WaitForEndOfFrame();
                        // The mover is removed after each slide, so each transition gets a fresh
                        // one.
                        Destroy(mover);
                    }
                    oldScreen.EndExit();
                }
                // The flag is cleared before onLoaded, so a listener can start another change
                // right away.
                transitioning = false;
                currentScreen.onLoaded.Invoke();

            }
            else
            {
                Destroy(go);
                transitioning = false;
            }
        }
        else
            transitioning = false;
    }

    public void ShowLoadGamePopup()
    {
        if (LoadGamePopup.instance == null)
        {
            GameObject go = Instantiate(ResourcesManager.Load<GameObject>(AssetsPath.Popups, "LoadGamePopup"));
            RectTransform rt = go.GetComponent<RectTransform>();
            SetParent(rt, rectTransform);
            rt.SetAsLastSibling();
        }
    }

    public void LoadPopup(string popupName)
    {
        CreatePopup(popupName);
    }

    public UIPopup CreatePopup(string popupName)
    {
        
        GameObject go = Instantiate(ResourcesManager.Load<GameObject>(AssetsPath.Popups, popupName));
        UIPopup p = null;
        if (go != null)
        {
            go.name = popupName;
            p = go.GetComponent<UIPopup>();
            if (p != null)
            {
                SetParent(p.rectTransform, rectTransform);
                // Scale is zero on creation, so the popup starts invisible. SetParent first sets
                // it to one, and it is then overwritten here.
                p.rectTransform.localScale = new Vector3(0, 0, 1);
            }
            else Destroy(go);
        }
        return p;
    }

    /// <summary>
    /// Parents rt under par and stretches it to fill par exactly, at scale one with zero offsets.
    /// </summary>
    public void SetParent(RectTransform rt, RectTransform par)
    {
        rt.SetParent(par);
        rt.localScale = Vector3.one;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
    }
}
