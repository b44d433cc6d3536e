using UnityEngine;

/// <summary>
/// The scene the game starts in, standing in for the editor's scene asset. Each root is built
/// inactive and woken in turn, the SingleTotem first, as a loaded scene wakes all at once.
/// </summary>
public static class Scene
{
    public static void Build(Host host)
    {
        GameObject totem = Root("SingleTotem", false);
        totem.AddComponent<AudioManager>();
        totem.AddComponent<ThemePackController>();
        totem.AddComponent<SingleTotem>();

        GameObject background = Background();

        GameObject floating = Tiles("MenuFloatingObjects", 8, 120, 620, 900, 640, 90, 160, 930, 180, 320, 700, 700, 80);
        floating.AddComponent<MenuFloatingObjects>();
        GameObject decoration = Tiles("MenuStaticObjects", 0, 512, 40, 60, 400, 960, 420);
        decoration.AddComponent<MenuStaticObjects>();

        GameObject camera = Root("Main Camera", false);
        camera.AddComponent<Camera>();

        // World coordinates are screen pixels: the canvas spans (0, 0) to (width, height).
        GameObject canvas = Root("Canvas", true);
        RectTransform rt = (RectTransform)canvas.transform;
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
        ScreenManager manager = canvas.AddComponent<ScreenManager>();
        manager.transitionTime = 1;
        manager.transitionCurve = Prefabs.Curve(0, 0, 1, 1);
        GameObject explosion = Prefabs.Fill(canvas, "ExplosionAnimation");
        explosion.AddComponent<ExplosionAnimation>().particleParents = Prefabs.Fill(explosion, "Confetti");

        foreach (GameObject go in new GameObject[] { totem, background, floating, decoration, camera, canvas })
            go.SetActive(true);
        host.canvas = rt;
        host.worldRoots.Add(floating.transform);
    }

    static GameObject Root(string name, bool rect)
    {
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// The paper and its drifting stains, tinted by the menu's and the three modes' themes.
    /// </summary>
    static GameObject Background()
    {
        GameObject root = Root("UIBackground", false);
        Child(Child(root, "PaperContainer"), "Paper").AddComponent<SpriteRenderer>().sprite = Prefabs.Blank("paper");
        Child(root, "Blobs");
        UIBackground background = root.AddComponent<UIBackground>();
        background.paperImage = new Material();
        background.possibleStains = new Sprite[] { Prefabs.Blank("stain") };
        background.menuTheme = Theme(new Color(1f, 0.97f, 0.9f), new Color(1f, 0.8f, 0.4f), new Color(0.6f, 0.85f, 1f));
        background.mode1Theme = Theme(new Color(0.9f, 0.95f, 1f), new Color(0.4f, 0.6f, 1f), new Color(0.5f, 0.8f, 1f));
        background.mode2Theme = Theme(new Color(0.92f, 1f, 0.9f), new Color(0.4f, 0.8f, 0.3f), new Color(0.7f, 0.9f, 0.4f));
        background.mode3Theme = Theme(new Color(1f, 0.94f, 0.88f), new Color(1f, 0.6f, 0.2f), new Color(1f, 0.4f, 0.4f));
        return root;
    }

    static UIBackground.Theme Theme(Color paper, params Color[] stains)
    {
        UIBackground.Theme theme = new UIBackground.Theme();
        theme.paperColor = paper;
        theme.stainColors = stains;
        return theme;
    }

    /// <summary>
    /// Sprite tiles on the layer, at the given x, y pairs in screen pixels.
    /// </summary>
    static GameObject Tiles(string name, int layer, params float[] positions)
    {
        GameObject root = Root(name, false);
        for (int i = 0; i < positions.Length / 2; i++)
        {
            GameObject tile = Child(root, (layer == 8 ? "Tile" : "Cloud") + (i + 1));
            tile.layer = layer;
            tile.transform.localPosition = new Vector3(positions[i * 2], positions[i * 2 + 1], 0);
            tile.AddComponent<SpriteRenderer>().sprite = Prefabs.Blank(tile.name);
        }
        return root;
    }
}
