using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plays the host's part for the game: starts the scene, runs frames, sends pointer input the way
/// the EventSystem would and prints the screen in place of the renderer.
/// </summary>
public class Host
{
    #region Variables

    public const float frameTime = 1f / 30f;
    const int dragSteps = 5;

    /// <summary>
    /// The canvas root; everything the screen shows lives under it.
    /// </summary>
    public RectTransform canvas;
    /// <summary>
    /// Scene roots outside the canvas that input can still reach (the menu tiles).
    /// </summary>
    public List<Transform> worldRoots = new List<Transform>();

    #endregion

    #region Start and frames

    /// <summary>
    /// A fresh app: resets all static state, registers the prefabs, builds the scene and runs a few
    /// frames, so the first screen is up. setup runs on the fresh state before the scene wakes
    /// (stored PlayerPrefs, the store stand-in's prices).
    /// </summary>
    public static Host Start(Action setup = null)
    {
        ResetStatics();
        if (setup != null)
            setup();
        Prefabs.Register();
        Host host = new Host();
        Scene.Build(host);
        host.Run(0.1f);
        return host;
    }

    /// <summary>
    /// Zeroes every static non-readonly field of the game and the engine stand-in, then runs each
    /// type's static initializer again.
    /// </summary>
    static void ResetStatics()
    {
        List<Type> types = new List<Type>();
        foreach (Assembly a in new Assembly[] { typeof(ScreenManager).Assembly, typeof(UnityEngine.Object).Assembly })
            foreach (Type t in a.GetTypes())
                if (!t.ContainsGenericParameters)
                    types.Add(t);
        foreach (Type t in types)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsLiteral)
                    f.SetValue(null, null);
        // TypeInitializer.Invoke does nothing on this runtime once a type is initialized, so the
        // initializer is called from a small dynamic method instead.
        foreach (Type t in types)
            if (t.TypeInitializer != null)
            {
                DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, typeof(Host).Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
    }

    public void Run(float seconds)
    {
        for (int i = Mathf.Max(1, Mathf.RoundToInt(seconds / frameTime)); i > 0; i--)
            EngineLoop.Frame(frameTime);
    }

    #endregion

    #region Input

    /// <summary>
    /// A touch on the object: pointer enter and down, a frame, then up and exit.
    /// </summary>
    public void Tap(string nameOrPath)
    {
        GameObject go = Find(nameOrPath);
        Vector2 pos = go.transform.position;
        PointerEventData data = Pointer(pos, Vector2.zero);
        Touch(pos, TouchPhase.Began);
        Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        EngineLoop.Frame(frameTime);
        Release(go, data);
    }

    /// <summary>
    /// A touch that presses the object, moves by (dx, dy) screen pixels in a few steps and lifts.
    /// </summary>
    public void Drag(string nameOrPath, float dx, float dy)
    {
        GameObject go = Find(nameOrPath);
        Vector2 pos = go.transform.position, step = new Vector2(dx, dy) / dragSteps;
        PointerEventData data = Pointer(pos, Vector2.zero);
        Touch(pos, TouchPhase.Began);
        Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        EngineLoop.Frame(frameTime);
        for (int i = 0; i < dragSteps; i++)
        {
            pos += step;
            data = Pointer(pos, step);
            Touch(pos, TouchPhase.Moved);
            Send<IDragHandler>(go, h => h.OnDrag(data));
            EngineLoop.Frame(frameTime);
        }
        Release(go, data);
    }

    public void Key(KeyCode key)
    {
        Input.PressKey(key);
        EngineLoop.Frame(frameTime);
    }

    void Release(GameObject go, PointerEventData data)
    {
        Touch(data.position, TouchPhase.Ended);
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        EngineLoop.Frame(frameTime);
        Input.touches = new Touch[0];
    }

    static PointerEventData Pointer(Vector2 position, Vector2 delta)
    {
        PointerEventData data = new PointerEventData(null);
        data.position = position;
        data.delta = delta;
        Input.mousePosition = position;
        return data;
    }

    static void Touch(Vector2 position, TouchPhase phase)
    {
        Touch t = new Touch();
        t.fingerId = 0;
        t.position = position;
        t.phase = phase;
        Input.touches = new Touch[] { t };
    }

    /// <summary>
    /// As the EventSystem does, the event goes to the nearest object up the parents that handles
    /// it.
    /// </summary>
    static void Send<T>(GameObject go, Action<T> call) where T : class
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T[] handlers = t.GetComponents<T>();
            if (handlers.Length > 0)
            {
                foreach (T h in handlers)
                    if (!(h is Behaviour) || (h as Behaviour).enabled)
                        call(h);
                return;
            }
        }
    }

    #endregion

    #region Finding and printing

    /// <summary>
    /// An active object, not shrunk to nothing, by name (without "(Clone)") or, failing that, by
    /// its text; "Grid/Animals" looks for each part under the one before, and "Card#3" takes the
    /// third match, counted as Print numbers it.
    /// </summary>
    public GameObject Find(string nameOrPath)
    {
        List<Transform> roots = new List<Transform>(worldRoots);
        roots.Insert(0, canvas);
        foreach (Transform root in roots)
        {
            Transform t = root;
            foreach (string part in nameOrPath.Split('/'))
                if (t != null)
                {
                    string[] p = part.Split('#');
                    int nth = p.Length > 1 ? int.Parse(p[1]) : 1;
                    Transform found = Search(t, p[0], nth, false);
                    t = found != null ? found : Search(t, p[0], nth, true);
                }
            if (t != null)
                return t.gameObject;
        }
        throw new ArgumentException("nothing active called " + nameOrPath);
    }

    static Transform Search(Transform root, string key, int nth, bool byText)
    {
        List<Transform> all = new List<Transform>();
        Collect(root, all);
        foreach (Transform t in all)
            if (string.Equals(byText ? TextOf(t) : Label(t), key.Trim(), StringComparison.OrdinalIgnoreCase) && --nth == 0)
                return t;
        return null;
    }

    static void Collect(Transform root, List<Transform> all)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform c = root.GetChild(i);
            // As in Print: the EventSystem never hits an object shrunk to nothing, nor what is in it.
            if (c.gameObject.activeSelf && !Shrunk(c))
            {
                all.Add(c);
                Collect(c, all);
            }
        }
    }

    static bool Shrunk(Transform t)
    {
        return t.localScale.x == 0 || t.localScale.y == 0;
    }

    static string Label(Transform t)
    {
        return t.name.Replace("(Clone)", string.Empty);
    }

    static string TextOf(Transform t)
    {
        UnityEngine.UI.Text text = t.GetComponent<UnityEngine.UI.Text>();
        return text != null && text.text != null ? text.text.Replace('\n', ' ').Trim() : null;
    }

    /// <summary>
    /// The renderer's stand-in: the active objects under the canvas as an indented tree, with their
    /// texts (and where they are drawn) and sprites. A repeated name of something to tap gets "#n",
    /// the way Find counts it.
    /// </summary>
    public string Print()
    {
        StringBuilder sb = new StringBuilder();
        Dictionary<string, int> seen = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        Print(canvas, 0, sb, seen);
        return sb.ToString();
    }

    void Print(Transform root, int depth, StringBuilder sb, Dictionary<string, int> seen)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform t = root.GetChild(i);
            // Inactive or shrunk to nothing: not drawn.
            if (!t.gameObject.activeSelf || Shrunk(t))
                continue;
            string name = Label(t);
            seen[name] = seen.ContainsKey(name) ? seen[name] + 1 : 1;
            sb.Append(' ', depth * 2).Append(name);
            if (seen[name] > 1 && t.GetComponent<IPointerDownHandler>() != null)
                sb.Append('#').Append(seen[name]);
            UnityEngine.UI.Graphic graphic = t.GetComponent<UnityEngine.UI.Graphic>();
            bool hidden = graphic != null && (!graphic.enabled || graphic.color.a == 0);
            string text = TextOf(t);
            if (!string.IsNullOrEmpty(text) && !hidden)
                sb.Append(" \"").Append(text).Append("\" @").Append(Mathf.RoundToInt(t.position.x)).Append(',').Append(Mathf.RoundToInt(t.position.y));
            UnityEngine.UI.Image img = t.GetComponent<UnityEngine.UI.Image>();
            if (img != null && img.sprite != null)
                sb.Append(" [").Append(img.sprite.name).Append(']');
            if (hidden)
                sb.Append(" (hidden)");
            sb.Append('\n');
            Print(t, depth + 1, sb, seen);
        }
    }

    #endregion
}
