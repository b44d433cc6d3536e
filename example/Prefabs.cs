using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs src/ loads through ResourcesManager, standing in for the editor's assets: each holds
/// just the objects, components, field values and event wiring the scripts look up. Buttons are
/// DynamicUIs whose onExecute calls the screen's or popup's own method, as wired in the editor.
/// </summary>
public static class Prefabs
{
    #region Registering

    /// <summary>
    /// Parallel arrays: index i of languages pairs with index i of languageNames, and LanguagePopup
    /// assigns pins[0] to pins[5] to pinPt through pinIt in this same order, so reordering one
    /// array means reordering the other and those assignments.
    /// </summary>
    static string[] languages = { "pt", "en", "es", "de", "fr", "it" };
    static string[] languageNames = { "Português", "English", "Español", "Deutsch", "Français", "Italiano" };

    /// <summary>
    /// Each builder registers under its own path and reads only the language arrays, so the call
    /// order here only decides the order of registration.
    /// </summary>
    public static void Register()
    {
        Dimmer();
        MainMenu();
        PackMenu();
        GameFlashcards();
        GameMatch();
        GameMemory();
        LanguagePopup();
        BuyPackPopup();
        ChildLockPopup();
        LoadingPopup();
        LoadGamePopup();
        Notice("ConnectionErrorPopup", "connectionerror");
        Notice("RestoreNotification", "restorenotification");
        GridElement();
        Mix();
        FlashcardsPart();
        MatchPart();
        Letter("MatchLetter", false);
        Letter("MatchPin", true);
        MemoryPart();
        Stars();
    }

    #endregion

    #region Building blocks

    /// <summary>
    /// Built inactive, so nothing wakes before Resources.Register takes it out of the scene.
    /// </summary>
    public static GameObject Root(string name)
    {
        // The object is created with a RectTransform, which makes the (RectTransform) casts in Ui,
        // Fill and the builders valid.
        GameObject go = new GameObject(name, typeof(RectTransform));
        // Children added later by Ui stay active themselves but inactive in the hierarchy until
        // the root is taken out and activated.
        go.SetActive(false);
        return go;
    }

    public static GameObject Ui(GameObject parent, string name, float x, float y, float w, float h)
    {
        // The x and y values become anchoredPosition, so they are offsets from the anchors the
        // RectTransform starts with; Fill and Stretch change those anchors afterwards.
        GameObject go = new GameObject(name, typeof(RectTransform));
        RectTransform rt = (RectTransform)go.transform;
        rt.SetParent(parent.transform);
        // Scale is forced to one after parenting, because Host's Find and Print skip any object
        // whose x or y scale is zero, together with everything under it.
        rt.localScale = Vector3.one;
        rt.sizeDelta = new Vector2(w, h);
        rt.anchoredPosition = new Vector2(x, y);
        return go;
    }

    /// <summary>
    /// Stretched over its parent.
    /// </summary>
    public static GameObject Fill(GameObject parent, string name)
    {
        // The object is created with zero size, then the 0 to 1 anchors and zero offsets make its
        // rect match the parent on all four sides, whatever the parent's size.
        RectTransform rt = (RectTransform)Ui(parent, name, 0, 0, 0, 0).transform;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        return rt.gameObject;
    }

    public static Image Img(GameObject parent, string name, float x, float y, float w, float h)
    {
        return Ui(parent, name, x, y, w, h).AddComponent<Image>();
    }

    /// <summary>
    /// A text; with a key, SetLocalizedText fills it from the dictionary.
    /// </summary>
    public static Text Label(GameObject parent, string name, float x, float y, string key, bool learning = false)
    {
        // Every label gets the same 300 by 60 box. With a null key no SetLocalizedText is added,
        // and the caller sets the text itself, for example the fixed native language names.
        Text text = Ui(parent, name, x, y, 300, 60).AddComponent<Text>();
        if (key != null)
        {
            SetLocalizedText loc = text.gameObject.AddComponent<SetLocalizedText>();
            loc.key = key;
            loc.learningLanguage = learning;
        }
        return text;
    }

    /// <summary>
    /// A DynamicUI whose onExecute calls target's method with args.
    /// </summary>
    public static DynamicUI Button(GameObject parent, string name, float x, float y, Object target, string method, params object[] args)
    {
        // Buttons are 140 by 70 Images carrying a DynamicUI. args become the listener's stored
        // arguments for each onExecute. With a null target, as for Mute, the button has no
        // listener, and other components on it give it its behaviour.
        DynamicUI button = Img(parent, name, x, y, 140, 70).gameObject.AddComponent<DynamicUI>();
        button.bringToFront = false;
        if (target != null)
            button.onExecute.AddPersistentListener(target, method, args);
        return button;
    }

    /// <summary>
    /// Keys as time, value pairs; the editor's default smooth tangents are flat.
    /// </summary>
    public static AnimationCurve Curve(params float[] keys)
    {
        // Values are read in pairs, and integer division drops an odd trailing value. Curve(0, 0,
        // 0.7f, 1.15f, 1, 1) gives three keys: it rises to 1.15 at 0.7 and settles back to 1 at 1.
        Keyframe[] frames = new Keyframe[keys.Length / 2];
        for (int i = 0; i < frames.Length; i++)
            frames[i] = new Keyframe(keys[i * 2], keys[i * 2 + 1]);
        return new AnimationCurve(frames);
    }

    /// <summary>
    /// A plain sprite, as the editor's imported textures are.
    /// </summary>
    public static Sprite Blank(string name)
    {
        // A 64 by 64 texture with a centred pivot; the name is what Host.Print shows in brackets.
        Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    #endregion

    #region Screens

    static void Dimmer()
    {
        GameObject root = Root("ScreenDimmer");
        ScreenDimmer dimmer = root.AddComponent<ScreenDimmer>();
        Image shade = Fill(root, "Shade").AddComponent<Image>();
        // A full-screen black shade at 60% alpha; the 1400-pixel Pattern image is the one passed
        // to the dimmer as toRotate.
        shade.color = new Color(0, 0, 0, 0.6f);
        Image pattern = Img(root, "Pattern", 0, 0, 1400, 1400);
        dimmer.firstSet = new Image[] { shade };
        dimmer.secondSet = new Image[] { pattern };
        dimmer.toRotate = new RectTransform[] { (RectTransform)pattern.transform };
        Resources.Register("Utils/ScreenDimmer", root);
    }

    static void MainMenu()
    {
        GameObject root = Root("MainMenu");
        UIScreen screen = root.AddComponent<UIScreen>();
        // Two onLoaded listeners, added in this order: MainMenuObjects with true, then
        // MainMenuSetReference with the menu's own transform.
        screen.onLoaded.AddPersistentListener(screen, "MainMenuObjects", true);
        screen.onLoaded.AddPersistentListener(screen, "MainMenuSetReference", root.transform);
        screen.onBack.AddPersistentListener(screen, "Quit");

        Image logo = Img(root, "Logo", 0, 280, 400, 120);
        logo.gameObject.AddComponent<SetLocalizedImage>().key = "logo";
        UIEventSetImageColor logoColor = logo.gameObject.AddComponent<UIEventSetImageColor>();
        logoColor.random = true;
        logoColor.colorList = new Color[] { new Color(1f, 0.6f, 0.2f), new Color(0.3f, 0.7f, 1f), new Color(0.5f, 0.9f, 0.4f) };

        string[] modes = { "Flashcards", "Match", "Memory" };
        // Three mode buttons at x = -300, 0 and 300. The argument i + 1 numbers the modes 1 to 3,
        // and the pack menu's back passes 0 to ChangeGameMode.
        for (int i = 0; i < 3; i++)
        {
            DynamicUI mode = Button(root, modes[i], -300 + 300 * i, 60, screen, "MainMenuSelectMode", i + 1);
            // Both labels use the same key; the second has learningLanguage set.
            Label(mode.gameObject, "Name", 0, 0, "mainmenu_" + modes[i].ToLower()).gameObject.AddComponent<UIShadow>();
            Label(mode.gameObject, "Learning", 0, -50, "mainmenu_" + modes[i].ToLower(), true);
        }

        DynamicUI learn = Button(root, "Language", 420, 310, screen, "ShowPopup", "LanguagePopup");
        SetLocalizedImage flag = Img(learn.gameObject, "Flag", 0, 0, 60, 40).gameObject.AddComponent<SetLocalizedImage>();
        flag.key = "flag";
        flag.learningLanguage = true;
        // The mute button has no onExecute target; MuteCheckToggle gets the Muted image as its
        // img.
        DynamicUI mute = Button(root, "Mute", -420, 310, null, null);
        mute.gameObject.AddComponent<MuteCheckToggle>().img = Img(mute.gameObject, "Muted", 0, 0, 60, 60);

        // Six buttons named "Ui" plus the capitalised code, such as "UiPt", at x = -375 + 150i, so
        // they run from -375 to 375. Each passes its code to ChangeLanguage, and its Name label
        // has no key, so it shows the fixed native name.
        for (int i = 0; i < languages.Length; i++)
            Label(Button(root, "Ui" + Capital(languages[i]), -375 + 150 * i, -120, screen, "ChangeLanguage", languages[i]).gameObject, "Name", 0, 0, null).text = languageNames[i];

        // Two rows of 140-wide buttons at 160-pixel spacing: y = -220 runs from x = -400 to 400,
        // and y = -310 from -240 to 240.
        Button(root, "Restore", -400, -220, screen, "RestorePurchase");
        Button(root, "MoreApps", -240, -220, screen, "Chartboost");
        Button(root, "RateUs", -80, -220, screen, "OpenGameStorePage");
        Button(root, "OurApps", 80, -220, screen, "OpenNorvaroStorePage").gameObject.AddComponent<OpenVersionDisable>();
        Button(root, "NoReminder", 240, -220, screen, "SetRateReminderState", false);
        Button(root, "Website", 400, -220, screen, "OpenExternalLink", "https://example.org");
        Button(root, "Log", -240, -310, screen, "Log", "main menu");
        Button(root, "Reload", -80, -310, screen, "LoadLevel", "Main");
        Button(root, "Purchase", 80, -310, screen, "PurchasePackage", "all");
        // PlatformDisable gets enableWhen set to Android, Linux player and Windows player.
        Button(root, "Quit", 240, -310, screen, "Quit").gameObject.AddComponent<PlatformDisable>().enableWhen =
            new RuntimePlatform[] { RuntimePlatform.Android, RuntimePlatform.LinuxPlayer, RuntimePlatform.WindowsPlayer };
        // The version label has no localisation key; VersionChecker is the component added to it.
        Label(root, "Version", 420, -350, null).gameObject.AddComponent<VersionChecker>();
        Resources.Register("Screens/MainMenu", root);
    }

    static void PackMenu()
    {
        GameObject root = Root("PackMenu");
        UIScreen screen = root.AddComponent<UIScreen>();
        // Back runs two listeners in order: ChangeScreenRight to MainMenu, then ChangeGameMode
        // with 0.
        screen.onBack.AddPersistentListener(screen, "ChangeScreenRight", "MainMenu");
        screen.onBack.AddPersistentListener(screen, "ChangeGameMode", 0);
        Themed(Img(root, "Header", 0, 334, 1024, 100));
        Label(Button(root, "Back", -420, 334, screen, "ExecuteBack").gameObject, "Name", 0, 0, "back");
        // A 900 by 560 grid. With CellLayout's 4 columns of 220-pixel cells, six packs make two
        // centred rows.
        GameObject grid = Ui(root, "Grid", 0, -40, 900, 560);
        ThemePackGrid packs = grid.AddComponent<ThemePackGrid>();
        // Asks for new packs; offline, the request fails.
        DynamicUI update = Button(root, "Update", 420, 334, packs, "AgeConfirmationCallback");
        // The Update button runs AgeConfirmationCallback and then PackUpdateCallback with false,
        // both on the grid's ThemePackGrid.
        update.onExecute.AddPersistentListener(packs, "PackUpdateCallback", false);
        CellLayout layout = grid.AddComponent<CellLayout>();
        layout.cell = new Vector2(220, 220);
        layout.columns = 4;
        Resources.Register("Screens/PackMenu", root);
    }

    /// <summary>
    /// A game screen: its onLoaded starts the game, and back, as Escape does, fades to the pack
    /// menu.
    /// </summary>
    static UIScreen GameScreen(GameObject root, GameSettings game)
    {
        // The screen's onLoaded calls the game component's Init, so the game starts when the
        // screen loads. Back shows the LoadGamePopup fade rather than changing screen directly.
        UIScreen screen = root.AddComponent<UIScreen>();
        screen.onLoaded.AddPersistentListener(game, "Init");
        screen.onBack.AddPersistentListener(screen, "ShowLoadGamePopup");
        // The Back button's own Image gets the mode tint, and PackCover shows the open cover of
        // the current pack.
        Themed(Button(root, "Back", -420, 320, screen, "ExecuteBack").GetComponent<Image>());
        Img(root, "PackCover", 420, 320, 120, 90).gameObject.AddComponent<SetCustomThemePackImage>().mode = SetCustomThemePackImage.ImageMode.OpenCover;
        return screen;
    }

    /// <summary>
    /// Images tinted in the colour of the game mode.
    /// </summary>
    static void Themed(Image image)
    {
        UISetImageTheme theme = image.gameObject.AddComponent<UISetImageTheme>();
        // images lists only the image the component sits on. Each theme colour stands for one game
        // mode, with replaceColor set.
        theme.images = new Image[] { image };
        theme.replaceColor = true;
        theme.theme1Color = new Color(0.3f, 0.6f, 1f);
        theme.theme2Color = new Color(0.4f, 0.8f, 0.3f);
        theme.theme3Color = new Color(1f, 0.6f, 0.2f);
    }

    static void GameFlashcards()
    {
        GameObject root = Root("GameFlashcards");
        GameObject swipe = Fill(root, "Swipe");
        // The clear Image gives the full-screen swipe area a Graphic while nothing is drawn;
        // Host.Print marks such alpha-zero graphics as hidden. The drag listener is given the game
        // component.
        swipe.AddComponent<Image>().color = Color.clear;
        GameFlashcards game = Fill(root, "Cards").AddComponent<GameFlashcards>();
        swipe.AddComponent<GameFlashcardsDragListener>().game = game;
        GameScreen(root, game);
        // Previous and Next sit at the left and right edges, on the vertical centre.
        Button(root, "Previous", -440, 0, game, "PreviousPart");
        Button(root, "Next", 440, 0, game, "NextPart");
        Text hint = Label(root, "Hint", 0, 330, null);
        SetThemePackAsset asset = hint.gameObject.AddComponent<SetThemePackAsset>();
        // The hint label's DynamicUI calls PlaySound on the SetThemePackAsset on the same object.
        hint.gameObject.AddComponent<DynamicUI>().onExecute.AddPersistentListener(asset, "PlaySound");
        Resources.Register("Screens/GameFlashcards", root);
    }

    static void GameMatch()
    {
        GameObject root = Root("GameMatch");
        GameObject swipe = Fill(root, "Swipe");
        swipe.AddComponent<Image>().color = Color.clear;
        GameMatch game = Fill(root, "Game").AddComponent<GameMatch>();
        swipe.AddComponent<GameMatchDragListener>().game = game;
        GameScreen(root, game);
        Resources.Register("Screens/GameMatch", root);
    }

    static void GameMemory()
    {
        GameObject root = Root("GameMemory");
        // The board is 560 by 480, shifted 30 pixels down. GameScreen runs before the remaining
        // fields are set, because everything here is wired while the root is inactive.
        GameMemory game = Ui(root, "Board", 0, -30, 560, 480).AddComponent<GameMemory>();
        GameScreen(root, game);
        // A 10 by 10 marker 600 pixels below the centre is given as spawnPoint.
        game.spawnPoint = (RectTransform)Ui(root, "Spawn", 0, -600, 10, 10).transform;
        game.cardFrontSprite = Blank("card_front");
        game.cardBackSprites = new Sprite[] { Blank("card_back_blue"), Blank("card_back_red") };
        game.loading = Label(root, "Shuffling", 0, 0, "memory_loading");
        // The minus and plus buttons call RebuildMinus and RebuildPlus; their Images are stored in
        // one-element arrays.
        game.minusBtn = new Image[] { Button(root, "Minus", 440, -250, game, "RebuildMinus").GetComponent<Image>() };
        game.plusBtn = new Image[] { Button(root, "Plus", 440, -150, game, "RebuildPlus").GetComponent<Image>() };
        Resources.Register("Screens/GameMemory", root);
    }

    #endregion

    #region Popups

    /// <summary>
    /// A popup whose back ends it through method, with a close button when closeName is given.
    /// </summary>
    static T Popup<T>(GameObject root, string method, string closeName) where T : UIPopup
    {
        // Each popup gets a 900 by 640 Panel. A null method leaves onBack without a listener. A
        // close button sits at the top right and calls the popup's Back.
        T popup = root.AddComponent<T>();
        Img(root, "Panel", 0, 0, 900, 640);
        if (method != null)
            popup.onBack.AddPersistentListener(popup, method);
        if (closeName != null)
            Button(root, closeName, 400, 270, popup, "Back");
        return popup;
    }

    static void LanguagePopup()
    {
        GameObject root = Root("LanguagePopup");
        LanguagePopup popup = Popup<LanguagePopup>(root, "TryEnd", "Close");
        // exitBtn is looked up by the name "Close", so it must match the closeName passed just
        // above.
        popup.exitBtn = root.transform.FindChild("Close").gameObject;
        Label(root, "Header", 0, 200, "languagepopup_header");
        GameObject[] pins = new GameObject[languages.Length];
        for (int i = 0; i < languages.Length; i++)
        {
            // These buttons are named only by the capitalised code, such as "Pt", unlike the main
            // menu's "UiPt", so Host.Find can tell the two sets apart by name.
            DynamicUI button = Button(root, Capital(languages[i]), -375 + 150 * i, 0, popup, "Change", languages[i]);
            Label(button.gameObject, "Name", 0, -60, null).text = languageNames[i];
            // Each language button carries a Pin image 60 pixels above its centre; the array keeps
            // them in the languages order.
            pins[i] = Img(button.gameObject, "Pin", 0, 60, 40, 40).gameObject;
        }
        popup.pinPt = pins[0];
        popup.pinEn = pins[1];
        popup.pinEs = pins[2];
        popup.pinDe = pins[3];
        popup.pinFr = pins[4];
        popup.pinIt = pins[5];
        Resources.Register("Popups/LanguagePopup", root);
    }

    static void BuyPackPopup()
    {
        GameObject root = Root("BuyPackPopup");
        BuyPackPopup popup = Popup<BuyPackPopup>(root, "End", "Close");
        GameObject badge = Img(root, "Discount", 250, -60, 160, 60).gameObject;
        // textTags and screenTexts pair by index: header, pack price, all-packs price, and the
        // Save text inside the Discount badge. That badge is also the one object listed in
        // disableIfOffline.
        popup.textTags = new string[] { "buypackheader", "buypackprice", "buyallprice", "buyalldiscount" };
        popup.screenTexts = new Text[] { Label(root, "Header", 0, 200, null), Label(root, "Price", 0, 60, null), Label(root, "AllPrice", 0, -60, null), Label(badge, "Save", 0, 0, null) };
        popup.disableIfOffline = new GameObject[] { badge };
        // The same component shows the closed cover on the left and a random object on the right,
        // chosen by mode.
        Img(root, "Cover", -300, 60, 180, 140).gameObject.AddComponent<SetCustomThemePackImage>().mode = SetCustomThemePackImage.ImageMode.ClosedCover;
        Img(root, "Sample", 300, 60, 120, 120).gameObject.AddComponent<SetCustomThemePackImage>().mode = SetCustomThemePackImage.ImageMode.RandomObject;
        Button(root, "Buy", -150, -200, popup, "Buy");
        Button(root, "BuyAll", 150, -200, popup, "BuyAll");
        Resources.Register("Popups/BuyPackPopup", root);
    }

    static void ChildLockPopup()
    {
        GameObject root = Root("ChildLockPopup");
        ChildLockPopup popup = Popup<ChildLockPopup>(root, "End", "Close");
        popup.problemText = Label(root, "Problem", 0, 220, null);
        popup.inputTextBg = Img(root, "Input", 0, 130, 300, 70);
        popup.inputText = Label(popup.inputTextBg.gameObject, "Digits", 0, 0, null);
        popup.defaultColor = Color.white;
        popup.rightColor = new Color(0.3f, 0.9f, 0.3f);
        popup.wrongColor = new Color(1f, 0.3f, 0.3f);
        for (int n = 0; n < 10; n++)
        {
            // Keypad layout: digits 1 to 9 take cells 0 to 8, and 0 takes cell 10. Column is cell
            // % 3 and row is cell / 3, giving x = -150, 0 or 150 and y = 30, -60, -150 or -240.
            // For example, 5 goes to cell 4 at (0, -60), and 0 goes to (0, -240). Each button is
            // named after its digit and passes it to KeyPress.
            int cell = n == 0 ? 10 : n - 1;
            Label(Button(root, n.ToString(), -150 + 150 * (cell % 3), 30 - 90 * (cell / 3), popup, "KeyPress", n).gameObject, "Digit", 0, 0, null).text = n.ToString();
        }
        Resources.Register("Popups/ChildLockPopup", root);
    }

    static void LoadingPopup()
    {
        GameObject root = Root("LoadingPopup");
        // No back method and no close button, so nothing here wires a way for the user to close
        // this popup.
        LoadingPopup popup = Popup<LoadingPopup>(root, null, null);
        popup.objToRotate = (RectTransform)Img(root, "Spinner", 0, 40, 120, 120).transform;
        Label(root, "Message", 0, -100, "loading");
        Resources.Register("Popups/LoadingPopup", root);
    }

    static void LoadGamePopup()
    {
        GameObject root = Root("LoadGamePopup");
        // This popup has no Panel: its root is an Image, black at zero alpha, and that Image is
        // handed to LoadGamePopup as image.
        Image fade = root.AddComponent<Image>();
        fade.color = new Color(0, 0, 0, 0);
        root.AddComponent<LoadGamePopup>().image = fade;
        Resources.Register("Popups/LoadGamePopup", root);
    }

    /// <summary>
    /// A message that closes by its button, or by itself after a few seconds.
    /// </summary>
    static void Notice(string name, string key)
    {
        GameObject root = Root(name);
        UIPopup popup = Popup<UIPopup>(root, "End", "Ok");
        Label(root, "Message", 0, 60, key);
        // Both ways out, the Ok button and the TimedEvent after time 4, go through the popup's
        // Back, and so through End.
        TimedEvent close = Ui(root, "AutoClose", 0, 0, 0, 0).AddComponent<TimedEvent>();
        close.time = 4;
        close.action.AddPersistentListener(popup, "Back");
        Resources.Register("Popups/" + name, root);
    }

    #endregion

    #region Objects

    /// <summary>
    /// The name balloon the grid elements show now and then.
    /// </summary>
    static RectTransform Balloon(GameObject root, out Text name)
    {
        // A 180 by 50 balloon 100 pixels above the element's centre. The out parameter hands back
        // its Name text for the caller's packName field.
        GameObject balloon = Img(root, "Balloon", 0, 100, 180, 50).gameObject;
        name = Label(balloon, "Name", 0, 0, null);
        return (RectTransform)balloon.transform;
    }

    static void GridElement()
    {
        GameObject root = Root("ThemePackGridElement");
        ((RectTransform)root.transform).sizeDelta = new Vector2(200, 200);
        // The element is a 200 by 200 DynamicUI with bringToFront off.
        root.AddComponent<DynamicUI>().bringToFront = false;
        ThemePackGridElement element = root.AddComponent<ThemePackGridElement>();
        // The cover is a grandchild: a shake looks two parents up for its element.
        GameObject cover = Ui(Ui(root, "Frame", 0, -20, 180, 140), "Cover", 0, 0, 180, 140);
        element.packAsset = (RectTransform)cover.transform;
        // Locked and unlocked images each fill the cover. lockedVersion and unlockedVersion point
        // to those same two objects.
        element.lockedImage = Fill(cover, "Locked").AddComponent<Image>();
        element.unlockedImage = Fill(cover, "Unlocked").AddComponent<Image>();
        element.lockedVersion = element.lockedImage.gameObject;
        element.unlockedVersion = element.unlockedImage.gameObject;
        element.baloonAnchor = Balloon(root, out element.packName);
        element.baloonAnim = Curve(0, 0, 0.7f, 1.15f, 1, 1);
        Resources.Register("Objects/ThemePackGridElement", root);
    }

    static void Mix()
    {
        GameObject root = Root("ThemePackMix");
        ((RectTransform)root.transform).sizeDelta = new Vector2(200, 200);
        root.AddComponent<DynamicUI>().bringToFront = false;
        ThemePackMix mix = root.AddComponent<ThemePackMix>();
        // The blender is 160 by 140. Its three spots sit at (-40, 0), (0, 10) and (40, 0), because
        // y is 10 * (i % 2).
        mix.blender = (RectTransform)Img(root, "Blender", 0, -20, 160, 140).transform;
        mix.blenderSpots = new RectTransform[3];
        for (int i = 0; i < 3; i++)
            mix.blenderSpots[i] = (RectTransform)Ui(mix.blender.gameObject, "Spot" + (i + 1), -40 + 40 * i, 10 * (i % 2), 10, 10).transform;
        mix.baloonAnchor = Balloon(root, out mix.packName);
        mix.baloonAnim = Curve(0, 0, 0.7f, 1.15f, 1, 1);
        // A straight ramp from 0 to 1.
        mix.blendAnim = Curve(0, 0, 1, 1);
        Resources.Register("Objects/ThemePackMix", root);
    }

    static void FlashcardsPart()
    {
        GameObject root = Root("FlashcardsGamePart");
        // Stretch sets only the anchors to cover the parent; offsets stay as the root was created.
        Stretch(root);
        FlashcardsGamePart part = root.AddComponent<FlashcardsGamePart>();
        GameObject card = Ui(root, "Card", 0, 40, 500, 420);
        part.obj = (RectTransform)card.transform;
        part.partImage = Img(card, "Picture", 0, 60, 300, 300);
        part.partTexts = new Text[6];
        for (int i = 0; i < 6; i++)
        {
            // Word0 sits on the card under the picture. Word1 to Word5 form a bottom row at x =
            // -320, -160, 0, 160 and 320. Each word's DynamicUI calls PlaySound with its own
            // index.
            Text word = i == 0 ? Label(card, "Word0", 0, -150, null) : Label(root, "Word" + i, -480 + 160 * i, -280, null);
            word.gameObject.AddComponent<DynamicUI>().onExecute.AddPersistentListener(part, "PlaySound", i);
            part.partTexts[i] = word;
        }
        Resources.Register("Objects/FlashcardsGamePart", root);
    }

    static void MatchPart()
    {
        GameObject root = Root("MatchGamePart");
        Stretch(root);
        MatchGamePart part = root.AddComponent<MatchGamePart>();
        // acceptRange is set to 50.
        part.acceptRange = 50;
        part.paint = (RectTransform)Img(root, "Paint", 0, 150, 340, 340).transform;
        part.obj = (RectTransform)Ui(root, "Word", 0, 150, 300, 300).transform;
        part.partImage = Img(part.obj.gameObject, "Picture", 0, 0, 260, 260);
        part.partFirstText = Label(root, "First", -330, 150, null);
        part.partSecondText = Label(root, "Second", 330, 150, null);
        GameObject letters = Ui(root, "Letters", 0, -60, 700, 70);
        part.letterController = letters.AddComponent<MatchLetterController>();
        part.letterController.extra = Label(root, "Extra", 0, 10, null);
        CellLayout layout = letters.AddComponent<CellLayout>();
        // With 66-pixel cells, a height of 0 and 40 columns, letters form one centred row. Five
        // letters give x = -132, -66, 0, 66 and 132. Extra is a separate label just above the row.
        layout.cell = new Vector2(66, 0);
        layout.columns = 40;
        // The pin row is 0 wide and 64 tall, 220 pixels below the centre, with a
        // MatchPinController.
        part.pinController = Ui(root, "Pins", 0, -220, 0, 64).AddComponent<MatchPinController>();
        part.stampRepositionAnim = Curve(0, 0, 1, 1);
        // The stamp swells to 1.3 at the midpoint and returns to 1. The stars grow from 0.5 to 1.6
        // while their opacity falls from 1 to 0.
        part.stampScale = Curve(0, 1, 0.5f, 1.3f, 1, 1);
        part.starsScale = Curve(0, 0.5f, 1, 1.6f);
        part.starsOpacity = Curve(0, 1, 1, 0);
        Resources.Register("Objects/MatchGamePart", root);
    }

    /// <summary>
    /// A letter slot, or with drag a pin that springs back unless it is dropped on its slot.
    /// </summary>
    static void Letter(string name, bool drag)
    {
        GameObject root = Root(name);
        ((RectTransform)root.transform).sizeDelta = new Vector2(60, 64);
        root.AddComponent<Image>();
        Fill(root, "Letter").AddComponent<Text>();
        if (drag)
        {
            DynamicUI pin = root.AddComponent<DynamicUI>();
            pin.allowDrag = true;
            pin.springStrength = 1;
        }
        Resources.Register("Objects/" + name, root);
    }

    static void MemoryPart()
    {
        GameObject root = Root("MemoryGamePart");
        MemoryGamePart part = root.AddComponent<MemoryGamePart>();
        DynamicUI button = root.AddComponent<DynamicUI>();
        button.bringToFront = false;
        // respondClick is off on this DynamicUI, and its onExecute calls the part's Turn.
        button.respondClick = false;
        button.onExecute.AddPersistentListener(part, "Turn");
        GameObject rotation = Fill(root, "Rotation");
        // Back and Front both fill the Rotation object, which becomes rotationAnchor; the picture
        // sits on the front face only.
        part.rotationAnchor = (RectTransform)rotation.transform;
        part.backImage = Fill(rotation, "Back").AddComponent<Image>();
        part.frontImage = Fill(rotation, "Front").AddComponent<Image>();
        part.backGO = part.backImage.gameObject;
        part.frontGO = part.frontImage.gameObject;
        part.partImage = Img(part.frontGO, "Picture", 0, 0, 100, 100);
        part.animationCurve = Curve(0, 0, 1, 1);
        part.rotationCurve = Curve(0, 1, 0.5f, 1.5f, 1, 1);
        part.scaleCurve = Curve(0, 0, 0.3f, 1.2f, 1, 1);
        Resources.Register("Objects/MemoryGamePart", root);
    }

    static void Stars()
    {
        GameObject root = Root("Stars");
        ((RectTransform)root.transform).sizeDelta = new Vector2(120, 120);
        for (int i = 0; i < 3; i++)
            Img(root, "Star" + (i + 1), -40 + 40 * i, 30 * (i % 2), 40, 40);
        Resources.Register("Objects/Stars", root);
    }

    static void Stretch(GameObject root)
    {
        RectTransform rt = (RectTransform)root.transform;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
    }

    static string Capital(string code)
    {
        // The code must be non-empty, since code[0] is read. "pt" becomes "Pt".
        return char.ToUpper(code[0]) + code.Substring(1);
    }

    #endregion
}

/// <summary>
/// Stands in for the editor's layout groups: places the active children in rows of cells, centred.
/// </summary>
public class CellLayout : MonoBehaviour
{
    /// <summary>
    /// Cell size in pixels and cells per row. columns must be at least 1, since it is used as a
    /// divisor below.
    /// </summary>
    public Vector2 cell = new Vector2(100, 100);
    public int columns = 1;

    /// <summary>
    /// Runs every frame after Update, so children shown or hidden during Update are placed in the
    /// same frame.
    /// </summary>
    void LateUpdate()
    {
        List<RectTransform> items = new List<RectTransform>();
        // Inactive children are skipped and leave no gap.
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf)
                items.Add((RectTransform)transform.GetChild(i));
        // cols is the width of the widest row, used for centring; rows is a rounded-up division.
        // For six items in 4 columns, cols is 4 and rows is 2. With no items the loop does not
        // run.
        int cols = Mathf.Min(columns, items.Count), rows = (items.Count + columns - 1) / columns;
        for (int i = 0; i < items.Count; i++)
            items[i].anchoredPosition = new Vector2((i % columns - (cols - 1) * 0.5f) * cell.x, ((rows - 1) * 0.5f - i / columns) * cell.y);
    }
}
